/*
 * Downloads remote files to local paths, tracking one HTTP request per instance and using a local
 * cache looked up by an MD5 code or by remote path. Each download method flags any previous
 * request with BCutHttp and builds a new HttpDownload or HttpWebDownload with the shared headers,
 * the proxy and the OnProcess progress delegate. It then either queues that request with
 * HttpManager or, when FileUtils.IsEmploy reports true for the target, reports failure at once.
 * Results reach callers through OnReturnComplete, and successful queued results are routed through
 * DispatcherUtils while SyncReturnComplete is set. DownFile and DownFileSync first consult
 * CheckLocalFtp and CheckCache, and they record finished downloads through SaveFileInfo;
 * GetRelativePath supplies the second path key used in cache lookups.
 */
using System;
using System.IO;
using System.Net;
using AddinService.Enum;
using AddinService.Interface.BusinessFramework;
using AddinService.Model;
using RalmeNix.BusinessFramework.Local.Cache.Internal;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.DBCommon.Resource;
using RalmeNix.HttpCommom;
using MelroRex.LaunchUtils;


namespace RalmeNix.BusinessFramework.BaseBusiness
{
    /// <summary>
    /// Keeps one request at a time in _downLoad, so starting a second download on the same instance
    /// flags the first with BCutHttp and drops the reference to it.
    /// </summary>
    class DownFileBiz: IDownloadService
    {
        /// <summary>
        /// The single request this instance tracks. Every download method replaces it, and StopHttp
        /// clears it.
        /// </summary>
        private HttpBase _downLoad;
        /// <summary>
        /// Both this field and _onDownloadComplete are set on every DownFileAttachTag call, even
        /// one that returns false. The completion lambda reads them when it runs, not when it is
        /// built, so a completion reports the tag and callback of the most recent call.
        /// </summary>
        private object _attachTag;
       private Action<object, bool, string, object> _onDownloadComplete;
        /// <summary>
        /// When true, which is the default, successful completions in the queued paths are handed
        /// to DispatcherUtils before OnReturnComplete runs. Failures always call OnReturnComplete
        /// directly from the OnDataComplete call.
        /// </summary>
        public bool SyncReturnComplete = true;

        /// <summary>
        /// Receives a success flag, a path or message string, and an exception or null. The lambdas
        /// built below read this property when they run, so reassigning it redirects pending
        /// completions. Branches that assign it straight to OnDataComplete copy the delegate
        /// instead.
        /// </summary>
        public Action<bool, string, object> OnReturnComplete { get; set; }
        /// <summary>
        /// Copied into each request's OnDataProcess when the request is constructed, so changing it
        /// later does not affect a request that is already built.
        /// </summary>
        public Action<float, long, long> OnProcess { get; set; }

        /// <summary>
        /// 中止下载
        /// </summary>
        public void StopHttp()
        {
            // With no tracked request this does nothing, and OnReturnComplete stays set.
            if(_downLoad != null)
            {
                // Cleared before flagging so that completion lambdas, which read the property at
                // run time, report nothing. The DownFileAttachTag callback in _onDownloadComplete
                // is not cleared, and neither is a delegate already copied into OnDataComplete.
                OnReturnComplete = null;
                _downLoad.BCutHttp = true;
                // Dropping the reference means the next download call will not flag this request
                // again.
                _downLoad = null;
            }
        }

        /// <summary>
        /// 下载文件附有tag的方式
        /// 下载完成后，回调
        /// </summary>
        /// <param name="strServerUrl"></param>
        /// <param name="strLocUrl"></param>
        /// <param name="attachObj"></param>
        /// <param name="onDownloadComplete"></param>
        /// <returns></returns>
        public bool DownFileAttachTag(string strServerUrl, string strLocUrl, object attachObj = null, Action<object, bool, string, object> onDownloadComplete = null)
        {
            // Stored before the argument checks, so a call that returns false still replaces the
            // tag and callback used by any pending request.
            _attachTag = attachObj;
            _onDownloadComplete = onDownloadComplete;

            // Returns false, with no callback, when either path is null or empty.
            if (String.IsNullOrEmpty(strServerUrl) || strServerUrl.Length <= 0 || String.IsNullOrEmpty(strLocUrl) || strLocUrl.Length <= 0)
                return false;
            //如果存在就不去下载
            if (FileUtils.Exists(strLocUrl) || FileUtils.IsEmploy(strLocUrl))
                return false;
            // The return above gives false, with no callback, when the target already exists or
            // FileUtils.IsEmploy reports true. Otherwise the target's directory is created before
            // the request is built.
            FileUtils.CreatePath(FileUtils.GetFilePath(strLocUrl));

            if (_downLoad != null)
            {
                // Flags the earlier request, but keeps no reference to it after the assignment
                // below.
                _downLoad.BCutHttp = true;
            }
            var webHeaderCollection = HttpHeaderHelps.GetDownloadHttpHead();
            IWebProxy wwebProxy = HttpProxyHelper.GetInstance().GetWebProxy();
            // Uses HttpDownload with no priority change, and nothing is written to the cache.
            // Headers and proxy are fetched from the shared helpers on every call.
            _downLoad = new HttpDownload(webHeaderCollection, wwebProxy, ServerLinkHelper.CanLinkToService)
            {
                OnDataProcess = this.OnProcess
            };//无论如何都新建一个去下载文件
            _downLoad.SetParam(strServerUrl, strLocUrl);
            // Passes the stored tag first, then the three completion values. OnReturnComplete is
            // not used by this method.
            _downLoad.OnDataComplete = (b, s, arg3) =>
                {
                    if (_onDownloadComplete != null)
                    {
                        _onDownloadComplete.Invoke(_attachTag, b, s, arg3);
                    }
                };
            HttpManager.GetInstance().AddHttp(_downLoad);
            // True means the request was queued, not that it finished. The outcome arrives later
            // through _onDownloadComplete.
            return true;
        }

        /// <summary>
        /// 直接从互联网下载一个文件存到本地
        /// </summary>
        /// <param name="strServerUrl">指定服务器路径</param>
        /// <param name="strLocUrl">指定本地路径</param>
        public void DownInternetFile(string strServerUrl, string strLocUrl, bool bHigh = false)
        {
            // Empty paths return silently with no callback.
            if (String.IsNullOrEmpty(strServerUrl) || strServerUrl.Length <= 0 || String.IsNullOrEmpty(strLocUrl) || strLocUrl.Length <= 0)
                return;
            // The target directory is created even when the file turns out to exist already.
            FileUtils.CreatePath(FileUtils.GetFilePath(strLocUrl));

            // An existing target counts as success. OnReturnComplete gets true with a null path,
            // directly on the calling thread, and nothing is downloaded or cached.
            if (File.Exists(strLocUrl))
            {
                if (OnReturnComplete != null)
                {
                    OnReturnComplete(true, null, null);
                }
                return;
            }
            //下资源
            if (!FileUtils.IsEmploy(strLocUrl))
            {
                // Branch taken when FileUtils.IsEmploy is false for the target; only here is the
                // request queued.
                if (_downLoad != null)
                {
                    _downLoad.BCutHttp = true;
                }
                var webHeaderCollection = HttpHeaderHelps.GetDownloadHttpHead();
                IWebProxy webProxy = HttpProxyHelper.GetInstance().GetWebProxy();
                // This method and DownNoResourceFile use HttpWebDownload, and the others use
                // HttpDownload. Nothing is written to the cache here.
                _downLoad = new HttpWebDownload(webHeaderCollection, webProxy,
                                                       ServerLinkHelper.CanLinkToService)
                                {
                                    OnDataProcess = this.OnProcess
                                };
                // bHigh only raises priority. With false, the request keeps the NetPriority it was
                // constructed with.
                if (bHigh)
                {
                    _downLoad.NetPriority = NetPriority.PriorityHigh;
                }
               
                _downLoad.SetParam(strServerUrl, strLocUrl);
                _downLoad.OnDataComplete = (b, s, arg3) =>
                {
                    // On success with SyncReturnComplete set, the result goes through
                    // DispatcherUtils with true, the path string and arg3. The return stops the
                    // direct call below from reporting a second time.
                    if (b && SyncReturnComplete)
                    {
                        DispatcherUtils<bool,string,Exception>.Invoke((b1, s1, exception) =>
                                                                          {
                                                                              if (OnReturnComplete != null)
                                                                              {
                                                                                  OnReturnComplete.Invoke(b1, s1,
                                                                                                          exception);
                                                                              }
                                                                          }, true, s, arg3);
                        return;
                    }
                    // Reached on failure, or on success when SyncReturnComplete is false.
                    if (OnReturnComplete != null)
                    {
                        OnReturnComplete.Invoke(b, s, arg3);
                    }

                };
                HttpManager.GetInstance().AddHttp(_downLoad);
            }
            else
            {
                //如果文件已经存在移除。。
               
                if (_downLoad != null)
                {
                    // The previous request is still flagged and replaced here, even though this
                    // call downloads nothing.
                    _downLoad.BCutHttp = true;
                }
                var webHeaderCollection = HttpHeaderHelps.GetDownloadHttpHead();
                IWebProxy webProxy = HttpProxyHelper.GetInstance().GetWebProxy();
                _downLoad = new HttpWebDownload(webHeaderCollection, webProxy,
                                                       ServerLinkHelper.CanLinkToService)
                                {
                                    OnDataProcess = this.OnProcess
                                };
                if (bHigh)
                {
                    _downLoad.NetPriority = NetPriority.PriorityHigh;
                }
                _downLoad.SetParam(strServerUrl, strLocUrl);
                // When FileUtils.IsEmploy is true, no request is queued. OnReturnComplete is
                // called at once with false and null arguments, through the new request's
                // OnDataComplete. If OnReturnComplete is null, nothing is reported.
                if (OnReturnComplete != null)
                {
                    _downLoad.OnDataComplete = OnReturnComplete;
                    _downLoad.OnDataComplete(false, null, null);
                }
            }

	    }

       
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="strServerUrl">指定服务器路径</param>
        /// <param name="strLocUrl">指定本地路径</param>
        /// <param name="md5Code"> </param>
        public void DownFile(string strServerUrl, string strLocUrl, string md5Code,string resourceId,string subContentType, string partionInfo = "0", bool nonCache = false)
        {

            // Receives the '_new'-toggled path from GetRelativePath, which is the second path key
            // for cache lookups.
            string file;
            // Without a supplied md5Code, the key comes from the stripped remote path. It is the
            // local-FTP MD5 when LocalFileUtils.IsLocalFtp recognises that path, and otherwise the
            // MD5 of the path string.
            if (string.IsNullOrEmpty(md5Code))
            {
                string localMd5;
                var remotePath = this.GetRelativePath(strServerUrl, out file);
                md5Code = LocalFileUtils.IsLocalFtp(remotePath, out localMd5) ? localMd5 : StringUtils.ToMD5(remotePath);
            }
            // CheckLocalFtp tests the full URL and, on a match, overwrites md5Code even if the
            // caller supplied one.
            bool localFileFlag = CheckLocalFtp(strServerUrl,ref md5Code);

           // In CacheComplete run mode, or for a local-FTP URL, no network request is made and the
           // result comes only from the cache. This branch runs before the empty-path checks
           // below.
           if(CurrentContext.Value.RunType == RunType.CacheComplete || localFileFlag)
            {
                var relativePath = this.GetRelativePath(strServerUrl, out file);
                var fileInfo = new CacheFileService().GetCacheFileByMd5CodeOrRemotePath(md5Code,relativePath,file);
                // The copy runs through AsyncInvokeUtils, so DownFile returns before the file is
                // in place.
                AsyncInvokeUtils.Invoke(() =>
                    {
                        bool isOk = false;
                        // isOk becomes true only when a record exists, its file exists, its path
                        // differs from strLocUrl and the copy succeeds. When the cached path
                        // equals strLocUrl, no copy is made and isOk stays false.
                        if (fileInfo != null && strLocUrl != fileInfo.LocalPath && FileUtils.Exists(fileInfo.LocalPath))
                        {
                            try
                            {
                                FileUtils.CreatFilePath(FileUtils.GetFilePath(strLocUrl));
                                FileUtils.Copy(fileInfo.LocalPath, strLocUrl, true);
                                isOk = true;
                            }
                            catch (Exception e)
                            {

                                // Copy failures are only logged with their stack trace, and the
                                // callback below still runs with isOk false.
                                Log.Write(Log.LogType.Error, e.StackTrace);

                            }

                        }
                        // The lambda ignores the arguments true, null and null. It reports the
                        // captured isOk with the record's LocalPath, or with null when there is no
                        // record.
                        DispatcherUtils<bool, string, Exception>.Invoke((b1, s1, exception) =>
                             {
                                 if (OnReturnComplete != null)
                                 {
                                     OnReturnComplete.Invoke(isOk, fileInfo == null ? null : fileInfo.LocalPath, null);
                                 }
                             }, true, null,null);
                    });
                // The network path below is never tried in this mode, even when no cache record
                // exists.
                return;
            }

            string cachePath;
            if (String.IsNullOrEmpty(strServerUrl) || strServerUrl.Length <= 0 || String.IsNullOrEmpty(strLocUrl) || strLocUrl.Length <= 0)
                return;
            // The directory is created before the cache check, so it exists even on a cache hit.
            FileUtils.CreatePath(FileUtils.GetFilePath(strLocUrl));

            //如果缓存已经存在。。
           if( CheckCache(strServerUrl, strLocUrl, md5Code, false, out cachePath))
           {
               // On a hit, CheckCache has already scheduled the copy and the callback. On a miss
               // with no record, it has deleted strLocUrl before the download below starts.
               return;
           }
            //下资源

            string localPath;
            // Branch taken when FileUtils.IsEmploy is false for the target.
            if (!FileUtils.IsEmploy(strLocUrl))
            {
                if(_downLoad != null)
                {
                    _downLoad.BCutHttp = true;
                }
                var webHeaderCollection = HttpHeaderHelps.GetDownloadHttpHead();
                IWebProxy webProxy = HttpProxyHelper.GetInstance().GetWebProxy();
                _downLoad = new HttpDownload(webHeaderCollection, webProxy,
                                                       ServerLinkHelper.CanLinkToService)
                                {
                                    OnDataProcess = this.OnProcess
                                };
               
                _downLoad.SetParam(strServerUrl, strLocUrl);
                // Captured by the lambda below so that SaveFileInfo records the path this request
                // wrote to.
                localPath = strLocUrl;
                _downLoad.OnDataComplete = (b, s, arg3) =>
                                               {
                                                   // SaveFileInfo runs inside OnDataComplete before the
                                                   // caller is notified, so the cache copy and record
                                                   // already exist when OnReturnComplete sees success.
                                                   if (b)
                                                   {
                                                       this.SaveFileInfo(strServerUrl,localPath,md5Code,resourceId,subContentType,partionInfo,nonCache);
                                                   }

                                                    // Failure, or success with SyncReturnComplete false,
                                                    // goes to the direct call below.
                                                    if (b && SyncReturnComplete)
                                                   {
                                                       DispatcherUtils<bool, string, Exception>.Invoke((b1, s1, arg4) =>
                                                                                                           {
                                                                                                               if (OnReturnComplete != null)
                                                                                                               {
                                                                                                                   OnReturnComplete.Invoke(b1, s1, arg4);
                                                                                                               }
                                                                                                           }, true, s, arg3);
                                                   }
                                                   else if (OnReturnComplete != null)
                                                   {
                                                       OnReturnComplete.Invoke(b, s, arg3);
                                                   }

                                               };
                HttpManager.GetInstance().AddHttp(_downLoad);
            }
            else
            {
                if (_downLoad != null)
                {
                    _downLoad.BCutHttp = true;
                }
                var webHeaderCollection = HttpHeaderHelps.GetDownloadHttpHead();
                IWebProxy webProxy = HttpProxyHelper.GetInstance().GetWebProxy();
                _downLoad = new HttpDownload(webHeaderCollection, webProxy,
                                                       ServerLinkHelper.CanLinkToService)
                                {
                                    OnDataProcess = this.OnProcess
                                };
                _downLoad.SetParam(strServerUrl, strLocUrl);
               
                if (OnReturnComplete != null)
                {
                    _downLoad.OnDataComplete = OnReturnComplete;
                    // Unlike DownInternetFile, this failure report carries strLocUrl as the path.
                    _downLoad.OnDataComplete(false, strLocUrl, null);
                }
            }

        }
        /// <summary>
        /// True when strLocalUri begins with EPUBBOOK_PATH, using the culture-sensitive StartsWith
        /// overload; null or empty gives false. SaveFileInfo uses it to leave such files where they
        /// were downloaded.
        /// </summary>
        private bool IsEpubBook(string strLocalUri)
        {
            if (!string.IsNullOrEmpty(strLocalUri)&&strLocalUri.StartsWith(SystemConstValueBiz.EPUBBOOK_PATH))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="strServerUrl">指定服务器路径</param>
        /// <param name="strLocUrl">指定本地路径</param>
        /// <param name="md5Code"> </param>
        public string DownFileSync(string strServerUrl, string strLocUrl, string md5Code, string resourceId = null, string subContentType = null, string partionInfo = "0",bool nonCache = false)
        {
            // An empty URL returns string.Empty with no callback.
            if (string.IsNullOrEmpty(strServerUrl)) return string.Empty;
            string file;
            
            string localFileNamePath;
	        // Unlike DownFile, the md5Code argument is always replaced here. It becomes the
	        // local-FTP MD5 of the stripped path or the MD5 of that path string, and CheckLocalFtp
	        // may then replace it again.
	        var relativePath = this.GetRelativePath(strServerUrl, out file);
	        md5Code = LocalFileUtils.IsLocalFtp(relativePath,out localFileNamePath) ?localFileNamePath: StringUtils.ToMD5(relativePath);
      
            var localFileFlag = CheckLocalFtp(strServerUrl,ref md5Code);
            // Same cache-only mode as DownFile, but the copy happens on the calling thread without
            // a try block. The return value is the record's LocalPath, or an empty string when
            // there is no record.
            if (CurrentContext.Value.RunType == RunType.CacheComplete || localFileFlag)
            {

                var fileInfo = new CacheFileService().GetCacheFileByMd5CodeOrRemotePath(md5Code, relativePath, file);
                    bool isOk = false;
                    if (fileInfo != null && strLocUrl != fileInfo.LocalPath && FileUtils.Exists(fileInfo.LocalPath))
                    {
                        FileUtils.Copy(fileInfo.LocalPath, strLocUrl, true);
                        isOk = true;
                    }
                    // Reported directly, not through DispatcherUtils, before the method returns.
                    if (OnReturnComplete != null)
                    {
                        OnReturnComplete.Invoke(isOk, fileInfo == null ? null : fileInfo.LocalPath, null);
                    }
                    if (fileInfo!=null)
                    {
                        return fileInfo.LocalPath;
                    }
                    return "";
            }

            if (strServerUrl.Length <= 0 || strLocUrl.Length <= 0)
                return null;
            FileUtils.CreatePath(FileUtils.GetFilePath(strLocUrl));
            
            //如果缓存已经存在。。
            string cacheLocalPath; 
	        // Passing isSync true makes CheckCache copy and notify on this thread. A hit returns
	        // the cache path, not strLocUrl.
	        if (CheckCache(strServerUrl, strLocUrl, md5Code, true, out cacheLocalPath))
            {
                return cacheLocalPath ;
            }

            //下资源
            bool isSuccess;
            // Branch taken when FileUtils.IsEmploy is false for the target.
            if (!FileUtils.IsEmploy(strLocUrl))
            {
                if (_downLoad != null)
                {
                    _downLoad.BCutHttp = true;
                }
                var webHeaderCollection = HttpHeaderHelps.GetDownloadHttpHead();
                IWebProxy webProxy = HttpProxyHelper.GetInstance().GetWebProxy();
                _downLoad = new HttpDownload(webHeaderCollection, webProxy,
                                                       ServerLinkHelper.CanLinkToService)
                                {
                                    OnDataProcess = this.OnProcess
                                };
              
                _downLoad.SetParam(strServerUrl, strLocUrl);
                string tmplocalPath = strLocUrl;
                string error;
                System.Exception exception;
                // Blocks until the transfer ends. The result is taken from isSuccess, and the error
                // and exception outputs are not used afterwards.
                isSuccess = HttpManager.GetInstance().SyncAddHttp(_downLoad,out error,out exception);
                // A reported success whose file is missing is not recorded, and cacheLocalPath
                // keeps the empty string from CheckCache.
                if(isSuccess && FileUtils.Exists(tmplocalPath))
                {
                    // With nonCache true, SaveFileInfo returns an empty string, so the method
                    // returns empty even after a successful download.
                    cacheLocalPath = this.SaveFileInfo(strServerUrl, tmplocalPath, md5Code, resourceId, subContentType, partionInfo, nonCache);

                }
                if (OnReturnComplete != null)
                {
                    // Assigned and called directly after the transfer has ended. The callback gets
                    // strLocUrl, not the cache path the method returns.
                    _downLoad.OnDataComplete = OnReturnComplete;
                    _downLoad.OnDataComplete(isSuccess, strLocUrl, null);
                }


            }
            else
            {
                if (_downLoad != null)
                {
                    _downLoad.BCutHttp = true;
                }
                var webHeaderCollection = HttpHeaderHelps.GetDownloadHttpHead();
                IWebProxy webProxy = HttpProxyHelper.GetInstance().GetWebProxy();
                _downLoad = new HttpDownload(webHeaderCollection, webProxy,
                                                       ServerLinkHelper.CanLinkToService)
                                {
                                    OnDataProcess = this.OnProcess
                                };
              
                _downLoad.SetParam(strServerUrl, strLocUrl);
                if (OnReturnComplete != null)
                {
                    _downLoad.OnDataComplete = OnReturnComplete;
                    // Reports failure with strLocUrl, and the method then returns the empty string
                    // set by CheckCache.
                    _downLoad.OnDataComplete(false, strLocUrl,null);
                }
            }
            // Returns the cache path from SaveFileInfo after a recorded download, and otherwise
            // the empty string left by CheckCache.
            return cacheLocalPath;
        }

        /// <summary>
        /// 下载网盘相关的文件 
        /// </summary>
        /// <param name="strServerurl"></param>
        /// <param name="reqJson"></param>
        /// <param name="localPath"></param>
        /// <param name="md5Code"></param>
        /// <param name="bHigh"></param>
        public void DownLoadCloudDiskFile(string strServerurl,string reqJson, string localPath, string md5Code, bool bHigh)
        {
            // A null or empty localPath reports false, with a message string in place of a path.
            if (String.IsNullOrEmpty(localPath))
            {
                if (OnReturnComplete != null) OnReturnComplete(false, "本地地址错误", null);
                return;
            }
            if (File.Exists(localPath))
            {
                // An existing file whose MD5 matches md5Code reports true with a message string
                // and skips the download. An empty md5Code never matches.
                if (!string.IsNullOrEmpty(md5Code) && FileUtils.GetMd5HashFromFile(localPath) == md5Code)
                {
                    if (OnReturnComplete != null) OnReturnComplete(true, "文件已存在", null);
                    return;
                }
                // A mismatched or unchecked file is deleted only when FileUtils.IsEmploy is false.
                // Otherwise it stays, and the branch below reports failure.
                if (!FileUtils.IsEmploy(localPath))
                {
                    File.Delete(localPath);
                }


            }	

            if (!FileUtils.IsEmploy(localPath))
            {
                if (_downLoad != null)
                {
                    _downLoad.BCutHttp = true;
                }
                // This path uses the GetAiDiskDownloadHttpHead header set and sends reqJson as
                // RequestJson. The fallback branch below uses the ordinary download headers and
                // sends no RequestJson.
                var webHeaderCollection = HttpHeaderHelps.GetAiDiskDownloadHttpHead();
                IWebProxy webProxy = HttpProxyHelper.GetInstance().GetWebProxy();
                _downLoad = new HttpDownload(webHeaderCollection, webProxy,
                                                       ServerLinkHelper.CanLinkToService)
                                {
                                    OnDataProcess = this.OnProcess,
                                    RequestJson = reqJson
                                };
                if (bHigh)
                {
                    _downLoad.NetPriority = NetPriority.PriorityHigh;
                }
                _downLoad.SetParam(strServerurl, localPath);
                // Set after SetParam; no other method here sets BCheck.
                _downLoad.BCheck = true;			
               
                // Same dispatch rule as DownInternetFile, and nothing is written to the cache.
                _downLoad.OnDataComplete = (b, s, arg3) =>
                                               {
                                                   if (b && SyncReturnComplete)
                                                   {
                                                       DispatcherUtils<bool, string, Exception>.Invoke((b1, s1, exception) =>
                                                                                                           {
                                                                                                               if (OnReturnComplete != null)
                                                                                                               {
                                                                                                                   OnReturnComplete.Invoke(b1, s1, exception);
                                                                                                               }
                                                                                                           }, true, s, arg3);
                                                       return;
                                                   }
                                                   if (OnReturnComplete != null)
                                                   {
                                                       OnReturnComplete.Invoke(b, s, arg3);
                                                   }

                                               };
                HttpManager.GetInstance().AddHttp(_downLoad);
            }
            else
            {
                //如果文件已经存在移除。。
                if (_downLoad != null)
                {
                    _downLoad.BCutHttp = true;
                }
                var webHeaderCollection = HttpHeaderHelps.GetDownloadHttpHead();
                IWebProxy webProxy = HttpProxyHelper.GetInstance().GetWebProxy();
                _downLoad = new HttpDownload(webHeaderCollection, webProxy,
                                                       ServerLinkHelper.CanLinkToService)
                {
                    OnDataProcess = this.OnProcess
                };
                if(bHigh)
                {
                    _downLoad.NetPriority = NetPriority.PriorityHigh;
                }
                _downLoad.SetParam(strServerurl, localPath);
                if (OnReturnComplete != null)
                {
                    _downLoad.OnDataComplete = OnReturnComplete;
                    // Failure report with a null path, as in DownInternetFile; no request is
                    // queued.
                    _downLoad.OnDataComplete(false, null, null);
                }
            }
	    }

        /// <summary>
        /// Copies a downloaded file into the cache folder, records it with CacheFileService and,
        /// optionally, links it to a resource. Returns the recorded local path, or an empty string
        /// when nonCache is set and nothing is recorded.
        /// </summary>
        private string SaveFileInfo(string strServerUrl, string strLocUrl, string md5Code, string resourceId, string subContentType,string parttion,bool nonCache)
        {
            if (nonCache)
            {
                return string.Empty;
            }
            var fileRefCache = new FileRefCache();
            // Paths accepted by IsEpubBook stay where they were downloaded, and that path is what
            // gets recorded.
            string newLocUrl = strLocUrl;

            // Other files get a cache copy named by key: with md5Code m and extension e, the copy
            // is CachePath\m.e. An existing copy is kept, not overwritten, so downloads with the
            // same key share one cache file.
            if (!IsEpubBook(strLocUrl))
            {
                var ext = FileUtils.GetFileExtNonePoint(strLocUrl);
                newLocUrl = SystemConstValueBiz.CachePath + "\\" + md5Code + "." + ext;
                FileUtils.CreatePath(SystemConstValueBiz.CachePath);
                if (!File.Exists (newLocUrl))
                {
                    FileUtils.Copy (strLocUrl, newLocUrl);
                }
            }
            // Size is measured on the downloaded file, not on the cache copy, and LastModifyTime
            // is the local time of recording.
            var fileInfo = new AddinService.Model.CacheFileInfo()
                               {
                                   Md5Code = md5Code,
                                   RemotePath = strServerUrl,
                                   LocalPath = newLocUrl,
                                   LastModifyTime = DateTime.Now,
                                   Size = FileUtils.GetFileSizeByKb(strLocUrl).ToString()
                               };
            new CacheFileService().SaveFileInfo(fileInfo);
            // The resource reference is saved only when both resourceId and subContentType are
            // non-empty. The partition value is passed through as given, and the public callers
            // default it to "0".
            if (!string.IsNullOrEmpty(resourceId) && !string.IsNullOrEmpty(subContentType))
            {
                fileRefCache.SaveFileRef(resourceId, subContentType,md5Code,parttion);    
            }

            return newLocUrl;
        }
        /// <summary>
        /// Normalises a remote URL into two path keys. The return value strips a known server
        /// prefix and any '?height' or '?width' tail. The out value toggles a '_new' suffix on the
        /// file name and uses forward slashes. Example: a stripped path ending 'img.png' gives an
        /// out value ending 'img_new.png', and one ending 'img_new.png' gives one ending 'img.png'.
        /// </summary>
        public string GetRelativePath(string remotePath, out string relativePath)
        {
            // Null or empty input returns itself with an empty out value, so the null check below
            // is always true when it runs.
            if (string.IsNullOrEmpty(remotePath))
            {
                relativePath = string.Empty;
                return remotePath;
            }
            var newPath = remotePath;
            if (!string.IsNullOrEmpty(remotePath))
            {
                // Each prefix test reads remotePath, not newPath, so when more than one prefix
                // matches, the last one tested decides.
                if (remotePath.StartsWith(ServerUriBiz.DlsRedirectURL))
                {
                    newPath = remotePath.Substring(ServerUriBiz.DlsRedirectURL.Length);
                }
                // This second prefix is rebuilt from PortalUriHelper.Dls plus 'servlet' on every
                // call.
                var redirectUrl2 = PortalUriHelper.Dls + "servlet";
                if (remotePath.StartsWith(redirectUrl2))
                {
                    newPath = remotePath.Substring(redirectUrl2.Length);
                }
                if (remotePath.StartsWith(ServerUriBiz.RTMP_URL))
                {
                    newPath = remotePath.Substring(ServerUriBiz.RTMP_URL.Length);
                }
                // Example: 'a.png?height=10' becomes 'a.png'. Any '?width' still left after this
                // cut is removed by the next step.
                if (newPath.IndexOf("?height", StringComparison.Ordinal) > -1)
                {
                    newPath = newPath.Substring(0, newPath.IndexOf("?height", StringComparison.Ordinal));
                }

                if (newPath.IndexOf("?width", StringComparison.Ordinal) > -1)
                {
                    newPath = newPath.Substring(0, newPath.IndexOf("?width", StringComparison.Ordinal));
                }
            }
            var fileName = FileUtils.GetFileNameNoneExt(newPath);
            var filePath = FileUtils.GetFilePath(newPath);
            var fileNameExt = FileUtils.GetFileExtNonePoint2(newPath);
            // A trailing '_new' is removed, and otherwise one is added, so applying this twice
            // gives back the original name. An empty name becomes just '_new'.
            if (!string.IsNullOrEmpty(fileName) && fileName.EndsWith("_new"))
            {
                fileName = fileName.Substring(0, fileName.Length - 4);
            }
            else
            {
                fileName += "_new";
            }
            // filePath is prefixed with no separator added, so the result depends on what
            // FileUtils.GetFilePath returns. Backslashes become forward slashes afterwards.
            relativePath = filePath + fileName + "." + fileNameExt;
            relativePath = relativePath.Replace("\\", "/");
            return newPath;
        }

        /// <summary>
        /// Looks up a cached copy by key or by either path form. On a hit, it copies the file to
        /// strLocUrl and notifies the caller, synchronously or on a worker thread depending on
        /// isSync.
        /// </summary>
        private bool CheckCache(string strServerUrl, string strLocUrl, string md5Code, bool isSync, out string cachePath)
        {
            string file;

            // The lookup is given md5Code, the stripped remote path and the '_new'-toggled path
            // from GetRelativePath.
            var relativePath = this.GetRelativePath(strServerUrl, out file);
           var cacheFileInfo = new CacheFileService().GetCacheFileByMd5CodeOrRemotePath(md5Code, relativePath, file);
            if (cacheFileInfo != null)
            {

                // A record whose file is gone counts as a miss, and strLocUrl is not deleted.
                // cachePath returns an empty string, and nothing is reported to the caller
                // here.
                if (!FileUtils.Exists(cacheFileInfo.LocalPath))
                {
                    cachePath = string.Empty;
                    return false;
                }
                if (isSync)
                {
                    // Copies only when the cache file is not already the target, and it overwrites
                    // strLocUrl.
                    if (cacheFileInfo.LocalPath != strLocUrl)
                    {
                        FileUtils.Copy(cacheFileInfo.LocalPath, strLocUrl, true);
                    }
                    if (OnReturnComplete != null)
                    {
                        OnReturnComplete.Invoke(true, cacheFileInfo.LocalPath, null);
                    }
                }
                else
                {
                    // Asynchronous mode returns true before the copy runs. The callback then goes
                    // through DispatcherUtils, which is given true, null and null.
                    AsyncInvokeUtils.Invoke(() =>
                                                {
                                                    if (cacheFileInfo.LocalPath != strLocUrl)
                                                    {
                                                        FileUtils.Copy(cacheFileInfo.LocalPath, strLocUrl, true);
                                                    }
                                                    DispatcherUtils<bool,string,Exception>.Invoke((b1, s1, exception) =>
                                                                                                      {
                                                                                                          if (
                                                                                                              OnReturnComplete !=
                                                                                                              null)
                                                                                                          {
                                                                                                              OnReturnComplete
                                                                                                                  .
                                                                                                                  Invoke(
                                                                                                                      true,
                                                                                                                      cacheFileInfo
                                                                                                                          .
                                                                                                                          LocalPath,
                                                                                                                      null);
                                                                                                          }
                                                                                                      }, true, null, null);

                                                });
                }
                // In both modes, cachePath is the record's path, not strLocUrl.
                cachePath = cacheFileInfo.LocalPath;
                return true;
            }
            //避免这个文件不是错误的。
            FileUtils.DeleteFile(strLocUrl);
            // With no record at all, strLocUrl has just been deleted, so the caller's download
            // starts with no file at the target.
            cachePath = string.Empty;
            return false;
        }

        /// <summary>
        /// Tests the full URL, not the stripped path. On a match, md5 is replaced by the value
        /// LocalFileUtils reports; otherwise it is left unchanged.
        /// </summary>
        private bool CheckLocalFtp(string strServerUrl, ref string md5)
        {
            string md5_2;

            if (LocalFileUtils.IsLocalFtp(strServerUrl, out md5_2))
            {
                md5 = md5_2;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Queues a plain HttpDownload with no argument, existence, cache or IsEmploy checks and no
        /// directory creation. The outcome goes straight to OnReturnComplete without
        /// DispatcherUtils, even on success.
        /// </summary>
        public void DownloadLocalFile( string remotePath,string localPath)
        {
            if (_downLoad != null)
            {
                _downLoad.BCutHttp = true;
            }
            var webHeaderCollection = HttpHeaderHelps.GetDownloadHttpHead();
            IWebProxy webProxy = HttpProxyHelper.GetInstance().GetWebProxy();
            _downLoad = new HttpDownload(webHeaderCollection, webProxy,
                                                   ServerLinkHelper.CanLinkToService)
                            {
                                OnDataProcess = this.OnProcess
                            };
            _downLoad.SetParam(remotePath, localPath);

            _downLoad.OnDataComplete = (b, s, arg3) =>
                                            {
                                                if (OnReturnComplete != null)
                                                {
                                                    OnReturnComplete.Invoke(b, s, arg3);
                                                }
                                            };
          
           
            HttpManager.GetInstance().AddHttp(_downLoad);
        }

        /// <summary>
        /// 下载没有Resource的文件
        /// </summary>
        /// <param name="remotePath"></param>
        /// <param name="localPath"></param>
        public void DownNoResourceFile(string remotePath, string localPath)
        {
            // Works like DownInternetFile but without the existing-file shortcut. An existing
            // target is not reported as done, and nothing touches the cache.
            if (String.IsNullOrEmpty(remotePath) || remotePath.Length <= 0 || String.IsNullOrEmpty(localPath) || localPath.Length <= 0)
                return;
            FileUtils.CreatePath(FileUtils.GetFilePath(localPath));

            //下资源
            if (!FileUtils.IsEmploy(localPath))
            {
                if (_downLoad != null)
                {
                    _downLoad.BCutHttp = true;
                }
                var webHeaderCollection = HttpHeaderHelps.GetDownloadHttpHead();
                IWebProxy webProxy = HttpProxyHelper.GetInstance().GetWebProxy();
                _downLoad = new HttpWebDownload(webHeaderCollection, webProxy,
                                                       ServerLinkHelper.CanLinkToService)
                                {
                                    OnDataProcess = this.OnProcess
                                };
                _downLoad.SetParam(remotePath, localPath);
                // Same dispatch rule as the other queued paths: success with SyncReturnComplete
                // goes through DispatcherUtils, and everything else is reported directly.
                _downLoad.OnDataComplete = (b, s, arg3) =>
                                               {
                                                   if (b && SyncReturnComplete)
                                                   {
                                                       DispatcherUtils<bool, string, Exception>.Invoke((b1, s1, exception) =>
                                                                                                           {
                                                                                                               if (OnReturnComplete != null)
                                                                                                               {
                                                                                                                   OnReturnComplete.Invoke(b1, s1, exception);
                                                                                                               }
                                                                                                           }, true, s, arg3);
                                                       return;
                                                   }
                                                   if (OnReturnComplete != null)
                                                   {
                                                       OnReturnComplete.Invoke(b, s, arg3);
                                                   }
                                               };
                HttpManager.GetInstance().AddHttp(_downLoad);
            }
            else
            {
                if (_downLoad != null)
                {
                    _downLoad.BCutHttp = true;
                }
                var webHeaderCollection = HttpHeaderHelps.GetDownloadHttpHead();
                IWebProxy webProxy = HttpProxyHelper.GetInstance().GetWebProxy();
                _downLoad = new HttpWebDownload(webHeaderCollection, webProxy,
                                                       ServerLinkHelper.CanLinkToService)
                                {
                                    OnDataProcess = this.OnProcess
                                };
                _downLoad.SetParam(remotePath, localPath);
                if (OnReturnComplete != null)
                {
                    _downLoad.OnDataComplete = OnReturnComplete;
                    // Reports failure with a null path and queues nothing.
                    _downLoad.OnDataComplete(false, null , null);
                }
            }

        }
    }
}
