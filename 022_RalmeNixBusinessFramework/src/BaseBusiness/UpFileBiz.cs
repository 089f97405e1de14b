/*
 * Uploads a local file and reports the outcome, skipping the transfer when the server already
 * knows the file. Each entry point hashes the file and asks the server by MD5 whether the file
 * already exists (CheckIsRepeat) or a chunked upload has finished (GetLastUploadMsg). In either
 * case it builds a success response locally. Otherwise it reconfigures the one shared HttpUpLoad
 * and hands it to HttpManager, either queued or blocking. Successful results are copied into an
 * MD5-named local cache and recorded through CacheFileService. Outcomes flow out through
 * OnDataComplete or OnSyncComplete, and progress through OnDataProcess.
 */
using System;
using System.Collections.Generic;
using RalmeNix.Core.Interface.Message;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.BusinessFramework.Services;
using RalmeNix.HttpCommom;
using RalmeNix.Core;
using RalmeNix.JsonModel.FileUpload;
using AddinService.Interface.BusinessFramework;
using AddinService.Message;
using AddinService.Model;
using AddinService.Model.BusinessModel;
using RalmeNix.JsonModel.Other.getChunkFileByMD5;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.DBCommon.Resource;
using MelroRex.LaunchUtils;
using getFileInfoByMd5List = RalmeNix.JsonModel.ResourceOperate.getFileInfoByMd5List;
using Log = MelroRex.LaunchUtils.Log;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    /// <summary>
    /// 上传业务处理
    /// </summary>
    class UpFileBiz : IUpLoadService
    {
        /// <summary>
        /// Created once in the constructor and reused by every upload method. Each call overwrites
        /// its parameters, request and callbacks before handing it to HttpManager, so they always
        /// reflect the most recent call.
        /// </summary>
        private readonly HttpUpLoad _upLoad;

        /// <summary>
        /// 数据上报完成事件
        /// </summary>
        public Action<Boolean, FileUpRsp, Exception> OnDataComplete { get; set; }

        /// <summary>
        /// Raised only by the SyncTask overload of UpFileSync. It carries the success flag, the
        /// remote path found for the local file name (empty if none), the MD5 and the task itself.
        /// </summary>
        public Action<Boolean, string, string, SyncTask> OnSyncComplete { get; set; }

        /// <summary>
        /// 数據傳輸進度
        /// </summary>
        public Action<float, long, long> OnDataProcess { get; set; }

        public UpFileBiz()
        {
            // The upload header, the proxy from HttpProxyHelper and
            // ServerLinkHelper.CanLinkToService are all fixed here for the lifetime of this
            // instance.
            var head = HttpHeaderHelps.GetUploadHttpHead();
            var proxy = HttpProxyHelper.GetInstance().GetWebProxy();
            _upLoad = new HttpUpLoad(head, proxy, ServerLinkHelper.CanLinkToService);
        }

        #region IUpLoadService 成员
        /// <summary>
        /// 异步上传文件
        /// </summary>
        /// <param name="strServerUrl"></param>
        /// <param name="strLocUrl"></param>
        public void UpFile(String strServerUrl, String strLocUrl, Boolean bCheck = true, Boolean bUnZip = false)
        {
            // Both paths must be non-null, since .Length is read directly. An empty path returns
            // without raising any callback.
            if (strServerUrl.Length <= 0 || strLocUrl.Length <= 0)
            {
                return;
            }

            string chunkPath = null;
            string chunkSize = null;

            // The loop checks up to 11 times, sleeping 200 ms after each busy check, so it waits
            // at most about 2.2 seconds. It then continues whether or not the file is still in
            // use.
            if (bCheck)
            {
                //文件等待使用完
                for (int i = 0; i <= 10; i++)
                {
                    bool bFileUsing = FileUtils.IsFileInUse(strLocUrl);
                    if (bFileUsing == false) break;
                    System.Threading.Thread.Sleep(200);
                }

                //判断能否读文件
                if (FileUtils.IsCanRead(strLocUrl) == false)
                {
                    // An unreadable file is reported as a failure straight to OnDataComplete, and
                    // no hashing or network call is made.
                    if (OnDataComplete != null)
                        OnDataComplete(false, null, new Exception(strLocUrl + "上传文件不可读"));
                    return;
                }
            }
            else
            {
                //文件不可读时拷贝一份
                if (FileUtils.IsCanRead(strLocUrl) == false)
                {
                    try
                    {
                        // The copy goes next to the original as "<name>_copy.<ext>", overwriting
                        // any earlier copy. If the copy fails, it is only logged and the original
                        // path is kept.
                        string strFileExt = FileUtils.GetFileExtNonePoint(strLocUrl);
                        string strFileName = FileUtils.GetFileNameNoneExt(strLocUrl);
                        string strCopyFile = FileUtils.GetFilePath(strLocUrl) + strFileName + "_copy." + strFileExt;
                        System.IO.File.Copy(strLocUrl, strCopyFile, true);
                        strLocUrl = strCopyFile;
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Exception, "上传时拷贝文件失败", ex.StackTrace);
                    }
                }
            }

            // This content hash drives the duplicate check, the chunk lookup, the request and the
            // cache file name.
            var fileMd5 = FileUtils.GetMd5HashFromFile(strLocUrl);
            string ftpPath = string.Empty;
            // The server already holds a file with this MD5, so its stored path is used as the
            // upload result without any transfer. Completion is raised through AsyncInvokeUtils
            // instead of inline.
            if (CheckIsRepeat(fileMd5, ref ftpPath))
            {
                //文件重复，直接上传成功
                AsyncInvokeUtils.Invoke(() =>
                {
                    var fileUpRsp = GetFileUpRsp(strLocUrl, ftpPath);
                    string cachePath = CacheFile(fileMd5, strLocUrl, ftpPath, true);
                    if (fileUpRsp != null)
                    {
                        fileUpRsp.fileMd5 = fileMd5;
                        fileUpRsp.CachePath = cachePath;
                    }
                    OnDataCompleteFunc(true, fileUpRsp, null);
                });

                return;
            }
            // This branch is taken only when the server reports a completed chunk upload for this
            // MD5; the chunk path then stands in as the remote path.
            if (GetLastUploadMsg(out chunkPath, out chunkSize, fileMd5))
            {
                AsyncInvokeUtils.Invoke(() =>
                {
                    var fileUpRsp = GetFileUpRsp(strLocUrl, chunkPath);
                    string cachePath = CacheFile(fileMd5, strLocUrl, chunkPath, true);
                    if (fileUpRsp != null)
                    {
                        fileUpRsp.fileMd5 = fileMd5;
                        fileUpRsp.CachePath = cachePath;
                    }
                    OnDataCompleteFunc(true, fileUpRsp, null);
                });

                return;
            }
            // StopUpFile sets this flag to true, so it is cleared here to stop an earlier cancel
            // from affecting this upload.
            _upLoad.BCutHttp = false;//重新上传去掉转成后台任务，添加缓存，否则在路由入口读完本地文件就删了
            _upLoad.SetParam(strServerUrl, strLocUrl);
            // When the chunk lookup found an incomplete upload, its path and size are passed on
            // here. Otherwise the values are null and "0".
            _upLoad.SetReq(bUnZip, fileMd5, chunkSize, chunkPath);

            // The messenger is fetched now so the completion lambda can notify other modules
            // later.
            var iMgr = CoreFactory.GetInstance().GetMessangerService();

            _upLoad.OnDataComplete = (b, s, arg3) =>
                                     {
                                         var fileUpRsp = JsonConvertUtils.JsonToObject<FileUpRsp>(s);
                                         // On a missing response or a non-zero result code the
                                         // caller's completion callback is raised with failure.
                                         if (fileUpRsp == null || fileUpRsp.serverResult == null || fileUpRsp.serverResult.resultCode != 0)
                                         {
                                             if (fileUpRsp != null && fileUpRsp.serverResult != null)
                                                 Log.Write(Log.LogType.Trace, fileUpRsp.serverResult.resultMessage);
                                             OnDataCompleteFunc(false, fileUpRsp, arg3);
                                             return;
                                         }
                                         // The remote path is the first value in succFiles, and
                                         // the local cache entry is keyed by the content MD5.
                                         var ftp = GetFtpPath(fileUpRsp);
                                         string cachePath = CacheFile(fileMd5, strLocUrl, ftp, true);
                                         if (fileUpRsp != null)
                                         {
                                             fileUpRsp.fileMd5 = fileMd5;
                                             fileUpRsp.CachePath = cachePath;
                                         }
                                         // The message payload is ordered as [remote path, MD5]
                                         // and is posted through DispatcherUtils.BeginInvoke
                                         // rather than sent inline.
                                         var wordInfos = new List<string>();
                                         wordInfos.Add(ftp);
                                         wordInfos.Add(fileMd5);
                                         MelroRex.LaunchUtils.DispatcherUtils.BeginInvoke(() =>
                                             iMgr.GetMessanger()
                                                 .NotifyColleagues(WorksLibraryMsg.MSG_MODIFYWORKSWORD, wordInfos));
                                         // The success flag passed on is the HTTP layer's b, and
                                         // the parsed response now carries the MD5 and cache path.
                                         OnDataCompleteFunc(b, fileUpRsp, arg3);
                                     };
            _upLoad.OnDataProcess = OnDataProcessFunc;
            // The upload is queued and this method returns before it finishes. The outcome arrives
            // only through the callbacks set above.
            HttpManager.GetInstance().AddHttp(_upLoad);
        }

        /// <summary>
        /// Copies the uploaded file to "&lt;md5&gt;.&lt;ext&gt;" under
        /// SystemConstValueBiz.CachePath and records it against remotePath. When hasMd5 is false,
        /// the name uses the MD5 of the remotePath string instead of the file content. An existing
        /// cache file is never overwritten, but the record is saved again.
        /// </summary>
        private string CacheFile(string fileMd5, string strLocUrl, string remotePath, bool hasMd5)
        {
            if (!hasMd5)
            {
                fileMd5 = MelroRex.LaunchUtils.StringUtils.ToMD5(remotePath);
            }
            string ext = MelroRex.LaunchUtils.FileUtils.GetFileExtNonePoint(strLocUrl);
            string cachePath = SystemConstValueBiz.CachePath + "\\" + fileMd5 + "." + ext;
            FileUtils.CreatePath(SystemConstValueBiz.CachePath);
            if (!FileUtils.Exists(cachePath))
                System.IO.File.Copy(strLocUrl, cachePath, false);

            SaveFileInfo(cachePath, fileMd5, remotePath);
            return cachePath;
        }

        /// <summary>
        /// Asks the server for chunk upload state by MD5. If the call fails or returns null, it
        /// yields null and "0" and returns false. If chunkFile exists but isComplete is not the
        /// BooleanEnum.True string, the chunk path and size are still returned with false, so the
        /// caller can pass them to the request.
        /// </summary>
        private bool GetLastUploadMsg(out string chunkPath, out string chunkSize, string fileMd5)
        {
            var reqInfo = new getChunkFileByMD5Req { filemd5 = fileMd5 };

            var businessService = new BusinessService<getChunkFileByMD5Req, getChunkFileByMD5Resp>();
            getChunkFileByMD5Resp resp;
            if (!businessService.GetJsonData(reqInfo, out resp, true) || resp == null)
            {
                chunkPath = null;
                chunkSize = "0";
                return false;
            }
            if (resp.chunkFile != null)
            {
                chunkPath = resp.chunkFile.chunkPath;
                chunkSize = resp.chunkFile.chunkSize;
            }
            else
            {
                chunkPath = null;
                chunkSize = "0";
            }

            return resp.chunkFile != null && resp.chunkFile.isComplete == BooleanEnum.True.EnumToString();
        }

        /// <summary>
        /// 同步上传文件
        /// </summary>
        /// <param name="strServerUrl"></param>
        /// <param name="strLocUrl"></param>
        /// <param name="fileUpRsp">上传响应</param>
        /// <returns></returns>
        public Boolean UpFileSync(String strServerUrl, String strLocUrl, out FileUpRsp fileUpRsp, bool hasMd5 = true, Boolean bCheck = true, Boolean bUnZip = false, Boolean bImportUse = false)
        {
            // An empty path is treated as success: the method returns true while fileUpRsp stays
            // null.
            fileUpRsp = null;
            if (strServerUrl.Length <= 0 || strLocUrl.Length <= 0)
            {
                return true;
            }

            //判断能否读文件
            if (bCheck)
            {
                // An unreadable file both raises OnDataComplete with a failure and returns false.
                if (FileUtils.IsCanRead(strLocUrl) == false)
                {
                    if (OnDataComplete != null)
                        OnDataComplete(false, null, new Exception(strLocUrl + "上传文件不可读"));
                    return false;
                }
            }
            else
            {
                //文件正在使用时拷贝一份
                if (FileUtils.IsEmploy(strLocUrl))
                {
                    try
                    {
                        string strFileExt = FileUtils.GetFileExtNonePoint(strLocUrl);
                        string strFileName = FileUtils.GetFileNameNoneExt(strLocUrl);
                        string strCopyFile = FileUtils.GetFilePath(strLocUrl) + strFileName + "_copy." + strFileExt;
                        System.IO.File.Copy(strLocUrl, strCopyFile, true);
                        strLocUrl = strCopyFile;
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Exception, "上传时拷贝文件失败", ex.StackTrace);
                    }
                }
            }
            // For the Install run type, or when bImportUse is set, the method returns false before
            // any hashing or network call.
            if ((CurrentContext.Value.RunType == AddinService.Enum.RunType.Install) | bImportUse)
            {
                //测试器不适用该功能
                return false;
            }

            string chunkPath = string.Empty;
            string chunkSize = string.Empty;

            string fileMd5 = FileUtils.GetMd5HashFromFile(strLocUrl);

            string ftpPath = string.Empty;
            string cachePath = string.Empty;
            bool result;
            // This is the same three-way choice as UpFile, but blocking. In the two shortcut
            // branches, any exception while building or caching the response turns the result into
            // false.
            if (CheckIsRepeat(fileMd5, ref ftpPath))
            {
                //文件重复，直接上传成功
                try
                {
                    fileUpRsp = GetFileUpRsp(strLocUrl, ftpPath);
                    cachePath = CacheFile(fileMd5, strLocUrl, ftpPath, hasMd5);
                    if(fileUpRsp!=null)
                        fileUpRsp.CachePath = cachePath;
                    result = true;
                }
                catch (Exception)
                {

                    result = false;
                }
            }
            else if (GetLastUploadMsg(out chunkPath, out chunkSize, fileMd5))
            {
                try
                {
                    fileUpRsp = GetFileUpRsp(strLocUrl, chunkPath);
                    cachePath = CacheFile(fileMd5, strLocUrl, chunkPath, hasMd5);
                    if (fileUpRsp != null)
                        fileUpRsp.CachePath = cachePath;
                    result = true;
                }
                catch (Exception)
                {

                    result = false;
                }
            }
            else
            {
                _upLoad.BCutHttp = false;//重新上传去掉转成后台任务，添加缓存，否则在路由入口读完本地文件就删了
                _upLoad.SetParam(strServerUrl, strLocUrl);
                _upLoad.SetReq(bUnZip, fileMd5, chunkSize, chunkPath);
                _upLoad.OnDataProcess = OnDataProcessFunc;
                string respJson;
                Exception ex;
                // SyncAddHttp blocks until the transfer ends, and its return value alone becomes
                // result in this branch. The server resultCode is not inspected.
                result = HttpManager.GetInstance().SyncAddHttp(_upLoad, out respJson, out ex);
                try
                {
                    // If the parsed response is null, reading fileMd5 throws, and the empty catch
                    // leaves fileUpRsp null with no cache entry, while result keeps the HTTP
                    // outcome.
                    fileUpRsp = JsonConvertUtils.JsonToObject<FileUpRsp>(respJson);

                    if (string.IsNullOrEmpty(fileUpRsp.fileMd5))//兼容老通用服务，老版本没有返回文件MD5
                    {
                        fileUpRsp.fileMd5 = fileMd5;
                    }
                    // This caches under the first remote path in succFiles, named by content MD5
                    // or, when hasMd5 is false, by the MD5 of that remote path.
                    var ftp = GetFtpPath(fileUpRsp);
                    cachePath = CacheFile(fileMd5, strLocUrl, ftp, hasMd5);
                    if (fileUpRsp != null)
                        fileUpRsp.CachePath = cachePath;

                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the value of the first entry enumerated from succFiles. A null response or a
        /// null dictionary gives null. An empty dictionary makes Entry throw after MoveNext returns
        /// false, which is also caught and returns null.
        /// </summary>
        private string GetFtpPath(FileUpRsp fileUpRsp)
        {
            try
            {
                if (fileUpRsp == null || fileUpRsp.succFiles == null)
                    return null;
                var dEnumerator = (System.Collections.IDictionaryEnumerator)(fileUpRsp.succFiles.GetEnumerator());

                dEnumerator.MoveNext();

                return dEnumerator.Entry.Value.ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 异步顺序响应上传文件
        /// </summary>
        /// <param name="business">列队任务对象</param>
        /// <param name="strServerUrl">上传资源地址</param>
        public void UpFileSync(SyncTask business, string strServerUrl)
        {
            // For queued tasks, ReqJson holds the local file path, not JSON. A null ReqJson or
            // strServerUrl throws on .Length.
            string strLocUrl = business.ReqJson;
            if (strServerUrl.Length <= 0 || business.ReqJson.Length <= 0)
            {
                return;
            }

            if (strServerUrl.Length <= 0 || strLocUrl.Length <= 0)
            {
                return;
            }
            // Unlike the other overloads, this copy to "<name>_copy.<ext>" is attempted whenever
            // the file is unreadable, with no bCheck option.
            if (FileUtils.IsCanRead(strLocUrl) == false)
            {
                try
                {
                    string strFileExt = FileUtils.GetFileExtNonePoint(strLocUrl);
                    string strFileName = FileUtils.GetFileNameNoneExt(strLocUrl);
                    string strCopyFile = FileUtils.GetFilePath(strLocUrl) + strFileName + "_copy." + strFileExt;
                    FileUtils.Copy(strLocUrl, strCopyFile, true);
                    strLocUrl = strCopyFile;
                }
                catch (Exception copyEx)
                {
                    Log.Write(Log.LogType.Exception, "上传时拷贝文件失败", copyEx.StackTrace);
                }
            }
            string chunkPath;
            string chunkSize;
            var fileMd5 = FileUtils.GetMd5HashFromFile(strLocUrl);

            string ftpPath = string.Empty;
            // The shortcut branches here report success without calling CacheFile, so no local
            // cache entry is written.
            if (CheckIsRepeat(fileMd5, ref ftpPath))
            {
                //文件重复，直接上传成功
                var fileUpRsp = GetFileUpRsp(strLocUrl, ftpPath);

                OnSyncCompleteFunc(true, strLocUrl, fileUpRsp, fileMd5, business);
                return;
            }
            if (GetLastUploadMsg(out chunkPath, out chunkSize, fileMd5))
            {
                var fileUpRsp = GetFileUpRsp(strLocUrl, chunkPath);

                OnSyncCompleteFunc(true, strLocUrl, fileUpRsp, fileMd5, business);
                return;
            }
            _upLoad.BCutHttp = false;//重新上传去掉转成后台任务，添加缓存，否则在路由入口读完本地文件就删了
            _upLoad.SetParam(strServerUrl, strLocUrl);
            _upLoad.SetReq(false, fileMd5, chunkSize, chunkPath);
            _upLoad.OnDataProcess = OnDataProcessFunc;
            string result;
            Exception ex;
            // This blocks until the transfer ends. isok is the HTTP outcome and is reported as-is,
            // even if the parsed response is null.
            bool isok = HttpManager.GetInstance().SyncAddHttp(_upLoad, out result, out ex);

            var fileUpRsp2 = JsonConvertUtils.JsonToObject<FileUpRsp>(result);

            OnSyncCompleteFunc(isok, strLocUrl, fileUpRsp2, fileMd5, business);
        }
        #endregion

        /// <summary>
        /// Records a cache entry: strLocUrl receives the cache file path from callers, FtpPath is
        /// derived from the MD5 through LocalFileUtils.NewLocalFtp, and the timestamp comes from
        /// ServerHeartBeat.
        /// </summary>
        private void SaveFileInfo(string strLocUrl, string md5Code, string remotePath)
        {
            var cacheFileInfo = new CacheFileInfo
            {
                Md5Code = md5Code,
                LocalPath = strLocUrl,
                FtpPath = LocalFileUtils.NewLocalFtp(md5Code),
                LastModifyTime = ServerHeartBeat.GetNow(),
                RemotePath = remotePath
            };

            new CacheFileService().SaveFileInfo(cacheFileInfo);
        }

        /// <summary>
        /// Caches the file under its content MD5 and records it with no remote path. The extension
        /// falls back to "ext" when GetFileExtNonePoint2 returns empty. It returns a success
        /// response mapping "&lt;name&gt;.&lt;ext&gt;" to the local FTP path, so a file "a" with no
        /// extension maps as "a.ext".
        /// </summary>
        private FileUpRsp OfflineUpload(out string fileMd5, string strLocUrl, bool hasMd5 = true)
        {
            fileMd5 = FileUtils.GetMd5HashFromFile(strLocUrl);

            string ext = FileUtils.GetFileExtNonePoint2(strLocUrl);
            if (string.IsNullOrEmpty(ext))
            {
                ext = "ext";
            }
            string cachePath = SystemConstValueBiz.CachePath + "\\" + fileMd5 + "." + ext;
            FileUtils.CreatePath(SystemConstValueBiz.CachePath);
            if (!FileUtils.Exists(cachePath))
                System.IO.File.Copy(strLocUrl, cachePath, false);
            SaveFileInfo(cachePath, fileMd5, null);

            string fileName = FileUtils.GetFileNameNoneExt(strLocUrl) + "." + ext;
            return new FileUpRsp
            {
                serverResult = new JsonModel.Public.ServerResult
                {
                    resultCode = 0
                },
                succFiles = new Dictionary<string, string> { { fileName, LocalFileUtils.NewLocalFtp(fileMd5) } },
                CachePath = cachePath
            };
        }

        /// <summary>
        /// Forwards to OnDataComplete only when a handler is attached; otherwise the result is
        /// dropped.
        /// </summary>
        protected void OnDataCompleteFunc(Boolean b, FileUpRsp o, Exception arg3)
        {
            if (OnDataComplete != null)
                OnDataComplete(b, o, arg3);
        }

        /// <summary>
        /// 數據上傳進度
        /// </summary>
        /// <param name="percent"></param>
        /// <param name="sentBytes"></param>
        /// <param name="totalBytes"></param>
        private void OnDataProcessFunc(float percent, long sentBytes, long totalBytes)
        {
            if (OnDataProcess != null)
                OnDataProcess(percent, sentBytes, totalBytes);
        }

        /// <summary>
        /// Looks up the remote path in succFiles by the local file name with its extension, which
        /// is the key GetFileUpRsp uses. After a "_copy" fallback, the key is the copy's name. A
        /// missing key gives an empty path.
        /// </summary>
        private void OnSyncCompleteFunc(Boolean b, string localPath, FileUpRsp fileUpRsp, string md5, SyncTask business)
        {
            if (OnSyncComplete != null)
            {
                string ftpPath = string.Empty;
                string key = FileUtils.GetFileName(localPath);
                if (fileUpRsp != null && fileUpRsp.succFiles != null && fileUpRsp.succFiles.ContainsKey(key))
                    ftpPath = fileUpRsp.succFiles[key];
                OnSyncComplete(b, ftpPath, md5, business);
            }
        }

        /// <summary>
        /// Queries file info for the single MD5 with an empty fileType. It returns true and sets
        /// ftpPath to the localpath of the first listed entry. A failed call, an empty list or any
        /// exception returns false and leaves ftpPath as passed in.
        /// </summary>
        private bool CheckIsRepeat(string md5Hash, ref string ftpPath)
        {
            try
            {
                var req = new getFileInfoByMd5List.GetFileInfoByMd5ListReq
                {
                    fileMd5List = new List<string> { md5Hash },
                    fileType = string.Empty
                };
                var businessService = new BusinessService<getFileInfoByMd5List.GetFileInfoByMd5ListReq, getFileInfoByMd5List.GetFileInfoByMd5ListRsp>();
                getFileInfoByMd5List.GetFileInfoByMd5ListRsp rsp;
                if (!businessService.GetJsonData(req, out rsp, true))
                {
                    return false;
                }

                if (rsp.fileInfoList != null && rsp.fileInfoList.Count != 0)
                {
                    foreach (var fileInfo in rsp.fileInfoList)
                    {
                        ftpPath = fileInfo.localpath;
                        return true;
                    }             
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Trace, "exception", ex.ToString(), "GetFileInfoByMd5List");
                return false;
            }
        }
        /// <summary>
        /// Builds a resultCode 0 response whose only succFiles entry maps the local file name to
        /// ftpPath, matching the shape a real upload response is read with.
        /// </summary>
        private FileUpRsp GetFileUpRsp(string strLocUrl, string ftpPath)
        {
            var fileName = FileUtils.GetFileName(strLocUrl);
            var fileUpRsp = new FileUpRsp
            {
                serverResult = new JsonModel.Public.ServerResult
                {
                    resultCode = 0
                },
                succFiles = new Dictionary<string, string> { { fileName, ftpPath } }
            };
            return fileUpRsp;
        }

        /// <summary>
        /// This only sets the flag on the shared upload object. Each later upload call resets it to
        /// false.
        /// </summary>
        public void StopUpFile()
        {
            _upLoad.BCutHttp = true;
        }
    }
}
