/*
 * Takes a web search result through download, optional upload and registration on the resource
 * server, reporting through caller callbacks. OperateWebSource stores the result and callbacks in
 * fields, then copies an existing local file or downloads the server file into a temp path.
 * DownLoadCallBack ends an Export operation or calls UpLoad, which checks size, reads media
 * duration and, by MD5, reuses a server copy or uploads. A TurnStorage operation then ends with
 * the server path; others go through AddContent to AddContentCallBack. Fields hold one operation
 * at a time, so a new call replaces what pending callbacks read.
 */
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.ResourceFlow.Service;
using AddinService.Model;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.ResourceOperate.getFileInfoByMd5List;
using RalmeNix.JsonModel.WebSearch;
using RalmeNix.Core;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Collections;
using NorteTra.AiPlayer.AvCore;
using AddinService.Message;
using System.IO;

namespace RalmeNix.ResourceFlow.Services
{
    /// <summary>
    /// web资源实现
    /// </summary>
    internal class WebResourceService : IWebResourceService
    {
        /// <summary>
        /// 本地地址
        /// </summary>
        private string _localpath;

        /// <summary>
        /// 操作类型
        /// </summary>
        private int _operateType;

        /// <summary>
        /// 音频或者视频的播放时长
        /// </summary>
        private double _audioOrVideoDuration;
        /// <summary>
        /// 资源处理成功的回调
        /// </summary>             
        private Action<bool, string, int, object> _operateCompletedCallBack;

        /// <summary>
        /// 资源上传进度的回调
        /// </summary>
        private Action<float, long, long> _operateUpLoadProcessCallBack;

        /// <summary>
        /// 资源下载进度的回调
        /// </summary>
        private Action<float, long, long> _operateDownLoadProcessCallBack;
        
        /// <summary>
        /// web 资源
        /// </summary>
        private SearchApiResp _resourceInfo;


        #region 公开 匿名函数

        /// <summary>
        /// 下载网络/服务器中的资源
        /// </summary>
        /// <param name="resourceInfo">网络信息</param>
        /// <param name="operateType">操作类型 0下载,1收藏,2发送</param>
        /// <param name="operateCompletedCallBack">完成回调</param>
        /// <param name="operateDownLoadCallback">下载回调</param>
        /// <param name="operateUpLoadProcessCallBack">上传回调</param>
        public void OperateWebSource(SearchApiResp resourceInfo, int operateType, Action<bool, string, int, object> operateCompletedCallBack, Action<float, long, long> operateDownLoadCallback = null, Action<float, long, long> operateUpLoadProcessCallBack = null)
        {
            // A null result is only logged. No callback runs, so the caller receives no
            // completion.
            if (resourceInfo == null)
            {
                Log.Write(Log.LogType.Error, StackTraceUtils.GetStackTrace(), "web resource is null", string.Empty);
                return;
            }

            //保存必要信息信息
            _resourceInfo = resourceInfo;
            // All later steps read these fields rather than parameters, because the download and
            // upload callbacks receive no operation context.
            _operateCompletedCallBack = operateCompletedCallBack;
            _operateUpLoadProcessCallBack = operateUpLoadProcessCallBack;
            _operateDownLoadProcessCallBack = operateDownLoadCallback;
            _operateType = operateType;

            var fileServerPath = resourceInfo.ServerPath;

            // An empty extension decides the route. With a readable local copy, that copy is used;
            // otherwise the operation fails before any download.
            var fileExtern = BusinessFactory.GetInstance().GetSearchApiService().TryGetFileExtern(resourceInfo);

            // A new GUID names the temp file, so separate operations get separate files. The
            // extension found for the server file is appended to it.
            var fileName = Guid.NewGuid() + fileExtern;

            //判断该文件是否在本地真实路径下存在
            if (!string.IsNullOrEmpty(resourceInfo.twLocalPath))
            {
                var localfile = new FileInfo(resourceInfo.twLocalPath);
                // The local copy is taken only when the search service found no extension. When an
                // extension was found, the file is downloaded even if a local copy exists.
                if (localfile.Exists && string.IsNullOrEmpty(fileExtern))
                {
                    // In this branch fileExtern is empty, so the name takes the extension that
                    // FileUtils.GetFileExt gives for the local file.
                    fileName += FileUtils.GetFileExt(localfile.FullName);
                    // TrimEnd followed by a single backslash gives exactly one separator. For
                    // example, a temp path of D:\temp\ and a name x.mp4 yield D:\temp\x.mp4.
                    _localpath = SystemConstValue.TEMP_DATA_PATH.TrimEnd('\\') + "\\" + fileName;
                    FileUtils.Copy(resourceInfo.twLocalPath, _localpath);
                    // The copy is treated as a finished download, so the Export or upload steps
                    // follow synchronously within this call.
                    DownLoadCallBack(true, "", null);
                    return;
                }
            }

            //前置处理
            if (string.IsNullOrEmpty(fileExtern))
            {
                // The message comes from the ResourceFlow_UnableNetworkRes language key, and the
                // search result is passed back as the callback's object.
                if (_operateCompletedCallBack != null)
                {
                    _resourceInfo.twLocalPath = _localpath;
                    _operateCompletedCallBack(false, LanguageFactory.GetStringByKey("ResourceFlow_UnableNetworkRes"), _operateType, _resourceInfo);
                }
                return;
            }

            // Uses the same temp-path rule as the local-copy branch, here with the extension found
            // for the server file.
            _localpath = SystemConstValue.TEMP_DATA_PATH.TrimEnd('\\') + "\\" + fileName;

            //下载资源
            DownLoad(fileServerPath, _localpath, DownLoadCallBack, DownLoadProcessCallBack);
        }

        #endregion


        #region 内部实现


        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="serverUrl">服务器url</param>
        /// <param name="localPath">本地保存路径</param>
        /// <param name="callback">回调函数</param>
        /// <param name="processCallback">进度回调函数</param>
        private void DownLoad(string serverUrl, string localPath, Action<bool, string, object> callback, Action<float, long, long> processCallback)
        {

            //参数验证
            if (string.IsNullOrEmpty(serverUrl)) 
            {
                 // An empty URL is only logged. Neither callback is invoked, so the operation
                 // never completes for the caller.
                 Log.Write(Log.LogType.Error, StackTraceUtils.GetStackTrace(), "web resource url is null", string.Empty);
                return;
            }
           // The download service's handlers are assigned just before the transfer starts, so
           // completion and progress reach the callbacks passed in by OperateWebSource.
           var downLoadService = BusinessFactory.GetInstance().GetDownloadService();
            downLoadService.OnProcess = processCallback;
            downLoadService.OnReturnComplete = callback;
             downLoadService.DownInternetFile(serverUrl, localPath, false);    
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="localPath">本地资源路径</param>
        /// <param name="completedCallback">上传完成回调</param>
        /// <param name="processCallback">上传进度回调</param>
        private void UpLoad(string localPath, Action<bool, FileUpRsp, Exception> completedCallback, Action<float, long, long> processCallback)
        {
            //检测客户端支持文件大小
            if (!CheckCCESupportSize(_localpath))
            {
                // A file that is missing or over the configured limit ends the operation with the
                // ResourceFlow_NotSupportFileSize message.
                if (_operateCompletedCallBack != null)
                {
                    _resourceInfo.twLocalPath = _localpath;
                    _operateCompletedCallBack.Invoke(false, LanguageFactory.GetStringByKey("ResourceFlow_NotSupportFileSize"), _operateType, _resourceInfo);
                }
                return;
            }
            //获取播放时长
            if (FileUtils.IsAudio(localPath) || FileUtils.IsVideo(localPath))
            {
                // The media is opened only to read its duration into _audioOrVideoDuration.
                // AddContent later writes that value into the content record.
                var avImpl = new AvImpl();
                avImpl.Open(localPath, 0, 0);
                _audioOrVideoDuration = avImpl.GetDuration();
                //避免不能删除文件
                avImpl.Close(1);
            }

            // This MD5 is the key for the server duplicate check. AddContent computes it again for
            // the file record.
            var md5Hash = FileUtils.GetMd5HashFromFile(_localpath);
            var ftpPath = string.Empty;
            //转存和保存时，检查是否重复
            if (!string.IsNullOrEmpty(md5Hash) && CheckIsRepeat(md5Hash, ref ftpPath))
            {

                // When the server already has the file, a TurnStorage operation ends here. The
                // result object is the existing server path instead of the search result.
                if (_operateType == (int)ResourceOperateType.TurnStorage)
                {
                    if (_operateCompletedCallBack != null)
                    {
                        _resourceInfo.twLocalPath = _localpath;
                        _operateCompletedCallBack.Invoke(true, string.Empty, _operateType, ftpPath);
                    }
                    return;
                }
                // Any other operation registers the existing server copy without uploading it
                // again.
                AddContent(ftpPath, _localpath);
            }
            else
            {
                //上传
                var upLoadService = BusinessFactory.GetInstance().GetUpLoadService();
                var filepath = ServerUriService.HttpUploadPath;
                // Handlers are wired before UpFile, so completion reaches UploadCompletedCallback
                // and progress reaches UploadProcessCallback, as passed in by DownLoadCallBack.
                upLoadService.OnDataComplete = completedCallback;
                upLoadService.OnDataProcess = processCallback;
                upLoadService.UpFile(filepath, _localpath, true, false);
            }
        }

        /// <summary>
        /// 资源服务器上添加内容
        /// </summary>
        /// <param name="ftpPath">ftp路径</param>
        /// <param name="filepath">文件路径</param>
        private void AddContent(string ftpPath, string filepath)
        {
            try
            {
                var req = new AddAndModifyContentReq();
                var file = new FileInfo(filepath);
                // Each read of AddInDataCtx resyncs the shared context from the host, so both
                // values reflect the current host state.
                var loginInfo = ContextService.AddInDataCtx.CurrentLoginUser;
                var prepareLog = ContextService.AddInDataCtx.CurrentCourseware;

                req.content = new Content();
                req.content.encryptStatus = "1";

                // When there is a current courseware, catalog, book, subject, term, section, grade
                // and sharing come from it. Otherwise, if UserTeachingInfos has entries, subject,
                // term and grade come from UserTeachingInfo, school section is empty and shareing
                // is "1". With neither source, these fields stay unset.
                if (prepareLog != null)
                {
                    req.catalogId = prepareLog.catalogId;
                    req.bookId = prepareLog.bookId;
                    req.content.subjectId = prepareLog.subjectId;
                    req.content.term = prepareLog.termId;
                    req.content.schoolSection = prepareLog.schoolSection;
                    req.content.grade = prepareLog.gradeId;
                    req.content.shareing = prepareLog.shareRange;
                    req.content.shareRange = prepareLog.shareRange;
                }
                else if (ContextService.AddInDataCtx.UserTeachingInfos != null && ContextService.AddInDataCtx.UserTeachingInfos.Count > 0)
                {
                    req.content.subjectId = ContextService.AddInDataCtx.UserTeachingInfo.subjectid;
                    req.content.term = ContextService.AddInDataCtx.UserTeachingInfo.term;
                    req.content.schoolSection = string.Empty;
                    req.content.grade = ContextService.AddInDataCtx.UserTeachingInfo.grade;
                    req.content.shareing = "1"; 
                }

                req.content.status = "1";
                // The extension without its dot drives both the format field and the content-type
                // mapping below.
                var filetype = FileUtils.GetFileExtNonePoint(file.FullName);
                req.content.format = filetype;

                string contentType;
                string mediaformat;
                string subContentType;
                string subMediaFormat;
                // The four outputs are assigned to the request just below. CheckContentType holds
                // the mapping table.
                CheckContentType(req.content.format, out contentType, out mediaformat, out subContentType, out subMediaFormat);

                req.content.contentType = contentType;
                req.content.subContentType = subContentType;
                req.content.subMediaFormat = subMediaFormat;
                req.content.mediaformat = mediaformat;
                req.content.description = string.Empty;
                // The name comes from the search result's title. The creator and author fields
                // come from the logged-in user.
                req.content.name = _resourceInfo.twTitle;
                req.content.createUserId = loginInfo.loginId;
                req.content.createUserName = loginInfo.UserInfo.userName;
                req.content.fileList = new List<ContentFile>();
                req.content.author = loginInfo.UserInfo.userName;
                req.content.authorCompany = loginInfo.UserInfo.schoolName;

                var contentFile = new ContentFile();
                contentFile.fileName = FileUtils.GetFileName(file.FullName);
                // Both the file entry and the content carry the server path, not the temp path.
                contentFile.localPath = ftpPath;
                contentFile.type = "1";
                contentFile.fileMd5 = FileUtils.GetMd5HashFromFile(filepath);
                contentFile.size = FileUtils.GetFileSize(file.FullName).ToString();
                if (FileUtils.IsAudio(file.FullName) || FileUtils.IsVideo(file.FullName))
                {
                    // Convert.ToInt32 rounds to the nearest integer, and negative values are
                    // clamped to zero. For example, a duration of 12.6 becomes "13", and -1
                    // becomes "0".
                    var audioOrVideoDuration = Convert.ToInt32(_audioOrVideoDuration);
                    audioOrVideoDuration = audioOrVideoDuration < 0 ? 0 : audioOrVideoDuration;
                    contentFile.duration = audioOrVideoDuration.ToString();
                }
                contentFile.format = filetype;
                req.content.fileList.Add(contentFile);


                req.content.localPath = ftpPath;

                // The request is sent with AddContentCallBack as the reply handler, and that
                // handler finishes the operation.
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>().GetJsonData(req, AddContentCallBack, true);
            }
            catch (Exception e)
            {
                // Any exception while building or sending the request ends the operation with the
                // exception message and the search result.
                Log.Write(Log.LogType.Error, "AddContentError", e.ToString(), "AddMyContent");
                if (_operateCompletedCallBack != null)
                {
                    _resourceInfo.twLocalPath = _localpath;
                    _operateCompletedCallBack(false, e.Message, _operateType, _resourceInfo);
                }
            }
        }

        /// <summary>
        /// 资源服务器上添加内容
        /// </summary>
        /// <param name="bOk">是否成功</param>
        /// <param name="resp">应答</param>
        /// <param name="ex">异常</param>
        private void AddContentCallBack(bool bOk, AddAndModifyContentResp resp, Exception ex)
        {
            // Both outcomes set twLocalPath to the temp path before calling back.
            if (bOk)
            {
                // The server's content id and number are written onto the search result before it
                // is handed to the caller.
                _resourceInfo.twId = resp.contentId;
                _resourceInfo.twNo = resp.contentNo;
                if (_operateCompletedCallBack != null)
                {
                    _resourceInfo.twLocalPath = _localpath;
                    _operateCompletedCallBack(true, string.Empty, _operateType, _resourceInfo);
                }
            }
            else
            {
                if (_operateCompletedCallBack != null)
                {
                    _resourceInfo.twLocalPath = _localpath;
                    _operateCompletedCallBack(false, resp.serverResult.resultMessage, _operateType, _resourceInfo);
                }
            }
            // A resource refresh message is sent on the dispatcher after either outcome, so
            // listeners refresh even when adding failed.
            DispatcherUtils.Invoke(() =>
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE);
            });
        }

        /// <summary>
        /// 下载完成的回调
        /// </summary>
        /// <param name="result">成功标识</param>
        /// <param name="errormsg">错误信息</param>
        /// <param name="obj">返回值</param>
        private void DownLoadCallBack(bool result, string errormsg, object obj)
        {
            if (result)
            {
                // An Export operation ends once the file is local. It reports the search result,
                // with twLocalPath pointing at the temp file.
                if (_operateType == (int)ResourceOperateType.Export)
                {
                    if (_operateCompletedCallBack != null)
                    {
                        _resourceInfo.twLocalPath = _localpath;
                        _operateCompletedCallBack(true, errormsg, _operateType, _resourceInfo);
                    }
                    return;
                }
                //检需上传付该文件
                UpLoad(_localpath, UploadCompletedCallback, UploadProcessCallback);
            }
            else
            {
                if (_operateCompletedCallBack != null)
                {
                    // On download failure, the object from the download service is passed through
                    // instead of the search result.
                    _operateCompletedCallBack(false, errormsg, _operateType, obj);
                }
            }
        }

        /// <summary>
        /// 资源下载进度百分比
        /// </summary>
        /// <param name="arg1">百分比</param>
        /// <param name="arg2">当前下载进度</param>
        /// <param name="arg3">总下载</param>
        private void DownLoadProcessCallBack(float arg1, long arg2, long arg3)
        {
            // Progress is forwarded only when the caller supplied a download progress callback.
            if (_operateDownLoadProcessCallBack != null)
            {
                _operateDownLoadProcessCallBack(arg1, arg2, arg3);
            }
        }

        /// <summary>
        /// 上传完成的回调
        /// </summary>
        /// <param name="result">上传安转状态</param>
        /// <param name="fileUpRsp">返回应答体</param>
        /// <param name="arg3">错误信息</param>
        private void UploadCompletedCallback(bool result, FileUpRsp fileUpRsp, Exception exception)
        {
            if (result)
            {
                // Only the first entry of succFiles is read, and its value is taken as the server
                // path of the uploaded file.
                var dic = (IDictionaryEnumerator)fileUpRsp.succFiles.GetEnumerator();
                dic.MoveNext();
                var ftppath = dic.Entry.Value.ToString();
                // As in the duplicate path of UpLoad, a TurnStorage operation ends with the server
                // path as its result. Other operations go on to AddContent.
                if (_operateType == (int)ResourceOperateType.TurnStorage)
                {
                    if (_operateCompletedCallBack != null)
                    {
                        _resourceInfo.twLocalPath = _localpath;
                        _operateCompletedCallBack(true, string.Empty, _operateType, ftppath);
                    }
                    return;
                }

                AddContent(ftppath, _localpath);
            }
            else
            {
                if (_operateCompletedCallBack != null)
                {
                    _resourceInfo.twLocalPath = _localpath;
                    // The caller receives the upload response's failReason as the message.
                    _operateCompletedCallBack(false, fileUpRsp.failReason, _operateType, _resourceInfo);
                }
            }

        }

        /// <summary>
        /// 资源上传进度百分比
        /// </summary>
        /// <param name="f">百分比</param>
        /// <param name="l">当前下载进度</param>
        /// <param name="arg3">总下载大小</param>
        private void UploadProcessCallback(float f, long l, long arg3)
        {
            // Forwarded only when OperateWebSource received an upload progress callback.
            if (_operateUpLoadProcessCallBack != null)
            {
                _operateUpLoadProcessCallBack(f, l, arg3);
            }
        }

        /// <summary>
        /// 检测客户端支持文件大小
        /// </summary>
        /// <param name="filePath">文件</param>
        /// <returns>true</returns>
        private bool CheckCCESupportSize(string filePath)
        {
            // A missing file or an empty path counts as unsupported, so UpLoad reports it as a
            // size failure.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return false;
            }

            // The size in MB is compared with the limit configured for this extension, and the
            // limit is inclusive. With a limit of 10, a size of 10 passes and 11 does not.
            var chkSize = FileUtils.GetFileSizeByMb(filePath);
            var supportSize = BusinessFactory.GetInstance().GetUploadFileSizeConfigService().GetLimitedSize(FileUtils.GetFileExtNonePoint(filePath), false);
            if (chkSize <= supportSize)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断内容是否重复
        /// </summary>
        /// <param name="md5Hash">mdb5值</param>
        /// <param name="ftpPath">ftp路径</param>
        /// <returns>如果重复则返回true，否则返回false</returns>
        private bool CheckIsRepeat(string md5Hash, ref string ftpPath)
        {
            try
            {
                var jsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetFileInfoByMd5ListReq, GetFileInfoByMd5ListRsp>();
                var req = new GetFileInfoByMd5ListReq { fileMd5List = new List<string>() { md5Hash }, fileType = string.Empty };
                GetFileInfoByMd5ListRsp rsp;
                // The server is asked about this single MD5, and its reply comes back through the
                // out parameter.
                if (jsonDataService.GetJsonData(req, out rsp, true))
                {
                    if (rsp.fileInfoList != null && rsp.fileInfoList.Count != 0)
                    {
                        // The loop returns on its first item, so ftpPath is the localpath of the
                        // first matching file.
                        foreach (var fileInfo in rsp.fileInfoList)
                        {
                            ftpPath = fileInfo.localpath;
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
            	// A failed query counts as not a duplicate, so the file is then uploaded.
            	Log.Write(Log.LogType.Error,"exception",e.ToString(),"GetFileInfoByMd5List");
                return false;
            }
        }

        /// <summary>
        /// 检测内容类型
        /// </summary>
        /// <param name="fileformat">文件格式</param>
        /// <param name="contentType">内容类型</param>
        /// <param name="mediaformat">文件格式</param>
        /// <param name="subContentType">子内容类型</param>
        /// <param name="subMediaFormat">子文件格式</param>
        private void CheckContentType(string fileformat, out string contentType, out string mediaformat, out string subContentType, out string subMediaFormat)
        {
            if (!string.IsNullOrEmpty(fileformat))
            {
                // Matching ignores case through ToLower. For example, "PNG" maps to contentType
                // "4", subContentType "40003", subMediaFormat "3" and mediaformat "IMG".
                switch (fileformat.ToLower())
                {

                    case "txt":
                    case "doc":
                    case "docx":
                        contentType = "4";
                        subContentType = "40001";
                        subMediaFormat = "2";
                        mediaformat = "TEXT";
                        return;
                    case "jpg":
                    case "png":
                    case "jpeg":
                    case "bmp":
                    case "jpe":
                    case "gif":
                        contentType = "4";
                        subContentType = "40003";
                        subMediaFormat = "3";
                        mediaformat = "IMG";
                        return;
                    case "ppt":
                    case "pptx":
                        // Presentation files get the same APPLICATION values as xls, xlsx, pdf and
                        // zip.
                        contentType = "2";
                        subContentType = "20001";
                        subMediaFormat = "8";
                        mediaformat = "APPLICATION";
                        return;
                    case "swf":
                    contentType = "4";
                    subContentType = "40008";
                    subMediaFormat = "4";
                    mediaformat = "ANIMATION";
                    return;
                    case "mp3":
                        contentType = "4";
                        subContentType = "40011";
                        subMediaFormat = "5";
                        mediaformat = "AUDIO";
                        return;
                    case "mp4":
                    case "flv":
                        contentType = "4";
                        subContentType = "40012";
                        subMediaFormat = "6";
                        mediaformat = "VIDEO";
                        return;
                    // This group returns the same values as the ppt and pptx group.
                    case "xls":
                    case "xlsx":
                    case "pdf":
                    case "zip":
                        contentType = "2";
                        subContentType = "20001";
                        subMediaFormat = "8";
                        mediaformat = "APPLICATION";
                        return;
                }
            }

            // An empty or unlisted format falls through to contentType "4", with the other three
            // values empty.
            contentType = "4";
            subContentType = string.Empty;
            subMediaFormat = string.Empty;
            mediaformat = string.Empty;
        }


        #endregion
    }
}
