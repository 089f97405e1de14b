/*
 * Works out where a resource should live on disk and brings it there: remote download URIs are
 * fetched into a root folder through the download service, local files are only checked for
 * existence, and streams outside offline mode pass through untouched. SetResourceInfo must be
 * called first. DownloadDoWork computes the target with GetLocalPath and then reports through
 * WorkerCompleted, either at once or when the download service calls OnReturnComplete.
 * OnWorkerCompleted moves the resource's current Uri into RemoteUri and sets Uri to the local
 * path, and download progress is relayed through ProgressChanged.
 */
using System;
using System.ComponentModel;
using System.IO;
using AddinService.EventArgs.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.ResourceFlow.Base;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using RalmeNix.ResourceFlow.Services;
using RalmeNix.Utils;

namespace RalmeNix.ResourceFlow.Component
{
    public class DefaultResourceDownload: IResourceDownload, ICancelable
    {
        /// <summary>
        /// Always ends with a backslash, so file names can be appended directly; it is set once in
        /// the constructor.
        /// </summary>
        private readonly string _defaultDownloadRootPath;
        /// <summary>
        /// Suffix of DRM-wrapped files; DefaultResourceDecryption strips it again to get the plain
        /// path.
        /// </summary>
        public const string ResourceDcfsuffix = ".dcf";
        public const string ResourceDcfsuffixWithoutPoint = "dcf";
        private readonly IDownloadService _downService;
        private ResourceInfo _resourceInfo;
        /// <summary>
        /// Set at the start of DownloadDoWork and written into the resource's Uri when completion
        /// is reported.
        /// </summary>
        private string _localPath;

        /// <summary>
        /// Builds the file name used under the download root, normally Id plus extension, so Id 42
        /// with extension pdf gives 42.pdf. It returns null for a stream outside offline mode or
        /// for an empty Uri.
        /// </summary>
        private string GetResourceFileName()
        {
            if (_resourceInfo == null)
            {
                Log.Write(Log.LogType.Error, "DefaultResourceDownload.GetResourceFileName:_resourceInfo is null", "", "");
                return null;
            }
            string ret = _resourceInfo.Id + "." + _resourceInfo.TypeInfo.FileExtension;

            if ((_resourceInfo.UriInfo.IsStream && ContextService.AddInDataCtx.RunType != AddinService.Enum.RunType.Offline) ||
                string.IsNullOrEmpty(_resourceInfo.UriInfo.Uri))
            {
                return null;
            }

            // With an empty Id or a JuShouKe hot type, the MD5 of the remote URI replaces the Id,
            // so the same URI always maps to the same file name.
            if (string.IsNullOrEmpty(_resourceInfo.Id)||(_resourceInfo.TypeInfo != null && _resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.JuShouKe) )
                ret = Md5Utils.GetMd5ValueByRemoteUrl(_resourceInfo.UriInfo.Uri) + "." + _resourceInfo.TypeInfo.FileExtension;
            return ret;
        }

        public event ResourceProgressEventHandler ProgressChanged;//进度

        public event ResourceCompletedEventHandler WorkerCompleted;//完成

        /// <summary>
        /// The resource is only rewritten when a subscriber exists; without one, its Uri stays as
        /// it was.
        /// </summary>
        protected void OnWorkerCompleted(object sender, CompletedEventArgs e)
        {
            if (WorkerCompleted != null)
            {
                e.ResourceInfo = _resourceInfo;
                // RemoteUri has to be copied before Uri is overwritten, or the remote address
                // would be lost.
                e.ResourceInfo.UriInfo.RemoteUri = e.ResourceInfo.UriInfo.Uri;
                e.ResourceInfo.UriInfo.Uri = _localPath;

                 WorkerCompleted(sender, e);
            }
        }

        public void DoCancel()
        {
            // Stops the HTTP transfer in the download service obtained in the constructor.
            _downService.StopHttp();
        }

        public bool IsCanCancel()
        {
            return true;
        }

        /// <summary>
        /// Picks the target path in this order: a stream outside offline mode keeps its own Uri; a
        /// book page with a reserve PageInfo uses the book service's page path; a Uri that is not a
        /// download URI is returned as is or with .dcf added; anything else goes under the download
        /// root.
        /// </summary>
        public string GetLocalPath()
        {
            if (_resourceInfo == null)
            {
                global::MelroRex.LaunchUtils.Log.Write(global::MelroRex.LaunchUtils.Log.LogType.Error, "DefaultResourceDownload.GetResourceFileName:_resourceInfo is null", "", "");
                return null;
            }
            // A null UriInfo also lands here and yields an empty string, which DownloadDoWork
            // reports as a failed completion.
            if (_resourceInfo.UriInfo == null || (_resourceInfo.UriInfo.IsStream && ContextService.AddInDataCtx.RunType != AddinService.Enum.RunType.Offline))
            {
                if (_resourceInfo.UriInfo != null)
                    return _resourceInfo.UriInfo.Uri;
                return "";
            }
            //图书的特殊识别
            if (_resourceInfo.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.Book)
                && _resourceInfo.AddInfo.Reserve != null && _resourceInfo.TypeInfo.TypeHot != AddinService.Enum.Resource.HotType.JuShouKe)
            {
                // If pageNum does not parse it stays 0; .dcf is appended when the encrypt state's
                // text matches the GetSuccessDecryption status.
                string fileNamePath;
                int pageNum;
                int.TryParse((_resourceInfo.AddInfo.Reserve as RalmeNix.JsonModel.Book.GetAllBookList.PageInfo).pageNum, out pageNum);
                CourcewareFactory.GetBookService().GetPagePath(_resourceInfo.Id, pageNum, out fileNamePath);
                if (_resourceInfo.EncryptInfo.EncryptState.ToString().Equals(global::AddinService.Model.Resource.ResourceEncryptStatus.GetSuccessDecryption().ToString()))
                {
                    fileNamePath += ResourceDcfsuffix;
                }
                return fileNamePath;
            }
            // A non-download Uri is used in place; DownloadDoWork later only checks that the file
            // exists.
            if (!_resourceInfo.UriInfo.IsDownloadUri())
            {
                // An offline stream skips this branch and falls through to the download-root path
                // below.
                if (!_resourceInfo.UriInfo.IsStream || ContextService.AddInDataCtx.RunType != AddinService.Enum.RunType.Offline)
                {
                    string fileExtNonePoint = FileUtils.GetFileExtNonePoint(_resourceInfo.UriInfo.Uri);
                    if (!string.IsNullOrEmpty(fileExtNonePoint))
                    {
                        fileExtNonePoint = fileExtNonePoint.ToLower();
                    }
                    // Example: a Uri of D:\a\b.MP4 with any encrypt state other than not-decrypted
                    // gives D:\a\b.MP4.dcf, while a Uri whose extension is DCF in any case is
                    // returned unchanged.
                    if (_resourceInfo.EncryptInfo != null && _resourceInfo.EncryptInfo.EncryptState != null &&
                        (!_resourceInfo.EncryptInfo.EncryptState.ToString().Equals(global::AddinService.Model.Resource.ResourceEncryptStatus.GetNotDecryption().ToString())
                        && !ResourceDcfsuffixWithoutPoint.Equals(fileExtNonePoint)))
                    {
                        return _resourceInfo.UriInfo.Uri + ResourceDcfsuffix;
                    }
                    else
                    {
                        return _resourceInfo.UriInfo.Uri;
                    }
                }
            }
            string ret = _defaultDownloadRootPath;
            // Creates the root folder on first use so the download service has a folder to write
            // into.
            if (!Directory.Exists(ret))
            {
                FileUtils.CreatePath(ret);
            }
            ret += GetResourceFileName();

            //需加.dcf
            if (_resourceInfo.EncryptInfo != null && _resourceInfo.EncryptInfo.EncryptState != null &&
                _resourceInfo.EncryptInfo.EncryptState.ToString().Equals(AddinService.Model.Resource.ResourceEncryptStatus.GetSuccessDecryption().ToString()))
            {
                // Example: the root C:\app\data\resourcePath\, the name 42.pdf and a
                // success-decryption state give C:\app\data\resourcePath\42.pdf.dcf, which
                // DefaultResourceDecryption later strips back.
                ret += ResourceDcfsuffix;
            }
            return ret;
        }

        /// <summary>
        /// A stream outside offline mode and an empty local path complete at once. A download URI
        /// starts an asynchronous transfer that finishes through OnReturnComplete. A local path
        /// completes at once, with success equal to whether the file exists. nonCache is passed
        /// straight to the download service.
        /// </summary>
        public void DownloadDoWork(bool nonCache)
        {
            _localPath = GetLocalPath();
            #region 是stream并且不是离线 直接返回

            // This check comes after GetLocalPath, so _localPath is the stream's own Uri;
            // completion copies it into RemoteUri and leaves Uri the same.
            if (_resourceInfo.UriInfo.IsStream && ContextService.AddInDataCtx.RunType != AddinService.Enum.RunType.Offline)
            {
                var args = new CompletedEventArgs
                {
                    ErrorMessage = "IsStream : " + _resourceInfo.UriInfo.Uri,
                    IsSuccess = true,
                };
                OnWorkerCompleted(this, args);
                return;
            }

            #endregion


            // An empty path ends the work with a failed completion instead of a download attempt.
            if (string.IsNullOrEmpty(_localPath))
            {
                var args = new CompletedEventArgs
                {
                    ErrorMessage = "localPath is null ",
                    IsSuccess = false,
                };
                OnWorkerCompleted(this, args);
                Log.Write(Log.LogType.Error, "DefaultResourceDownload.DefaultResourceDownload_DoWork 获取本地路径失败", "", "");
                return;
            }

            string remoteUri = _resourceInfo.UriInfo.Uri;
            if (_resourceInfo.UriInfo.IsDownloadUri())
            {
                // fileId defaults to "0". Book pages use the cache book service's page prefix
                // followed by the page number text, and JuShouKe books or coursewares get a new
                // GUID on every call.
                string fileId = "0";
                //图书的特殊识别
                if (_resourceInfo.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.Book)
                    && _resourceInfo.AddInfo.Reserve != null && _resourceInfo.TypeInfo.TypeHot != AddinService.Enum.Resource.HotType.JuShouKe)
                {
                    var pageInfo = _resourceInfo.AddInfo.Reserve as RalmeNix.JsonModel.Book.GetAllBookList.PageInfo;
                    int pageNum;
                    int.TryParse(pageInfo.pageNum, out pageNum);
                    fileId = BusinessFactory.GetInstance().GetCacheBookService().BookPagePartion + pageInfo.pageNum;
                }
                else if (_resourceInfo.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.Book)
                    && _resourceInfo.TypeInfo != null && _resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.JuShouKe)
                {
                    fileId = Guid.NewGuid().ToString();
                }
                else if (_resourceInfo.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.COURSEWARE)
                        && _resourceInfo.TypeInfo != null && _resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.JuShouKe)
                {
                    fileId = Guid.NewGuid().ToString();
                }
                // Only starts the transfer; completion arrives later through OnReturnComplete,
                // which the constructor wires up.
                _downService.DownFile(remoteUri, _localPath, _resourceInfo.UriInfo.Md5Code, _resourceInfo.Id, _resourceInfo.SubContentType, fileId,nonCache);
            }
            else
            {
                // remoteUri is a local file path here, and no copy is made; on completion the
                // resource's Uri becomes _localPath, which is this path or the same path plus
                // .dcf.
                bool fileExists = File.Exists(remoteUri);
                string errorMeg = string.Empty;
                if (!fileExists)
                {
                    errorMeg = LanguageFactory.GetStringByKey("ResourceFlow_DownloadFileError");
                }
                var args = new CompletedEventArgs
                               {
                                   IsSuccess = fileExists,
                                   ErrorMessage = errorMeg,
                               };
                OnWorkerCompleted(this, args);
            }
        }


        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            _resourceInfo = resourceInfo;
        }

        /// <summary>
        /// An empty root falls back to the application's data\resourcePath folder. OnProcess and
        /// OnReturnComplete are assigned rather than added, so this instance replaces any callbacks
        /// the service object held before.
        /// </summary>
        public DefaultResourceDownload(string defaultDownloadRootPath)
        {
            if (!string.IsNullOrEmpty(defaultDownloadRootPath))
            {
                _defaultDownloadRootPath = defaultDownloadRootPath + "\\";
            }
            else
            {
                _defaultDownloadRootPath = AppUtils.GetAppPath() + "data\\resourcePath\\";
            }
            _downService = BusinessFactory.GetInstance().GetDownloadService();
            _downService.OnProcess = OnProgressChanged;
            _downService.OnReturnComplete = OnReturnComplete;
        }

        /// <summary>
        /// On failure, the service's message is replaced by localized text: the offline-unavailable
        /// message in offline mode and the generic download-failed message otherwise. On success,
        /// the service's message is kept.
        /// </summary>
        private void OnReturnComplete(bool isSuccess, string errorMessage, object arg3)
        {
            var args = new CompletedEventArgs
            {
                ErrorMessage = errorMessage,
                IsSuccess = isSuccess
            };
            if (!isSuccess)
            {
                if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Offline)
                {
                    args.ErrorMessage = LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse;
                }
                else
                {
            
                    args.ErrorMessage = LanguageFactory.GetStringByKey("GlobalLanguage_DownloadFailed");
                }
            }
            OnWorkerCompleted(this, args);
        }

        /// <summary>
        /// The ratio is truncated to an int, so 42.7 becomes 42; currentValue and totalValue are
        /// not passed on.
        /// </summary>
        private void OnProgressChanged(float ratio, long currentValue, long totalValue)
        {
            if (ProgressChanged != null)
            {
                var prs = new ProgressEventArgs
                {
                    ProgressPercentage = (int) ratio,
                    CurrentProcess = AddinService.Enum.ResourceFlow.ResourceCurrentProcess.DownloadResource
                };
                ProgressChanged(this, prs);
            }
        }
    }
}
