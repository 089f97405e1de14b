/*
 * Tracks one local file download for display and drives it through a download service.
 * StartDownload stores the completion callback, stops any transfer this task already holds,
 * fetches a new service from BusinessFactory and wires its progress and completion handlers before
 * calling DownloadLocalFile. Progress updates DownloadRate as a percentage string. On completion,
 * DownloadState becomes Downloaded or DownloadFailed, a success records a download use, a failed
 * redownload shows a message, IsRedownload is cleared, and finally the stored callback is called
 * with SessionId. StopDownload stops the transfer and marks the task Canceled without calling that
 * callback.
 */
using System;
using System.Windows;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.PrepareCenter.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Enums;
using RalmeNix.JsonModel.Teach.RecordContentUseInfo;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.PrepareCenter.Models
{
    public class LocalDownloadTaskModel : ModelBase
    {
        #region 私有变量
        /// <summary>
        /// Replaced on every StartDownload and kept so that StopDownload, or a later StartDownload,
        /// can stop the current transfer.
        /// </summary>
        private IDownloadService _downloadService;
        private string _sessionId;
        private string _resourceId;
        private string _resourceNo;
        private string _downloadSpeed;
        private string _downloadRate;
        private string _localFilePath;
        private string _downloadUrl;
        private string _resourceName;
        private string _md5Code;
        private LocalDownloadState _downloadState;
        private DateTime _createTime;
        private bool _isFileDelete;
        private IconTypes _icon;
        /// <summary>
        /// Set by StartDownload and invoked at the end of OnReturnComplete with SessionId and the
        /// success flag; StopDownload does not call it.
        /// </summary>
        private Action<string,bool> _downloadComplete;
        #endregion

        #region 公有属性
        public string SessionId
        {
            get { return _sessionId; }
            set
            {
                _sessionId = value;
                RaisePropertyChanged("SessionId");
            }
        }

        public string ResourceId
        {
            get { return _resourceId; }
            set
            {
                _resourceId = value;
                RaisePropertyChanged("ResourceId");
            }
        }

        public string ResourceNo
        {
            get { return _resourceNo; }
            set
            {
                _resourceNo = value;
                RaisePropertyChanged("ResourceNo");
            }
        }

        /// <summary>
        /// A plain auto-property without change notification; after a successful download it is
        /// sent as the type field of the use record.
        /// </summary>
        public string SubContentType
        {
            get;
            set;
        }

        /// <summary>
        /// When true, a failed download also shows a message box; OnReturnComplete resets it to
        /// false after every result, so it must be set again before each retry.
        /// </summary>
        public bool IsRedownload
        {
            get;
            set;
        }

        public string DownloadSpeed
        {
            get { return _downloadSpeed; }
            set
            {
                _downloadSpeed = value;
                RaisePropertyChanged("DownloadSpeed");
            }
        }

        public string DownloadRate
        {
            get { return _downloadRate; }
            set
            {
                _downloadRate = value;
                RaisePropertyChanged("DownloadRate");
            }
        }

        public string LocalFilePath
        {
            get { return _localFilePath; }
            set
            {
                _localFilePath = value;
                RaisePropertyChanged("LocalFilePath");
            }
        }

        public string DownloadUrl
        {
            get { return _downloadUrl; }
            set
            {
                _downloadUrl = value;
                RaisePropertyChanged("DownloadUrl");
            }
        }

        public string ResourceName
        {
            get { return _resourceName; }
            set
            {
                _resourceName = value;
                RaisePropertyChanged("ResourceName");
            }
        }

        public string Md5Code
        {
            get { return _md5Code; }
            set
            {
                _md5Code = value;
                RaisePropertyChanged("Md5Code");
            }
        }

        /// <summary>
        /// 本地下载任务状态
        /// </summary>
        public LocalDownloadState DownloadState
        {
            get { return _downloadState; }
            set
            {
                _downloadState = value;
                RaisePropertyChanged("DownloadState");
            }
        }

        public DateTime CreateTime
        {
            get { return _createTime; }
            set
            {
                _createTime = value;
                RaisePropertyChanged("CreateTime");
            }
        }

        public bool IsFileDelete
        {
            get { return _isFileDelete; }
            set
            {
                _isFileDelete = value;
                RaisePropertyChanged("IsFileDelete");
            }
        }

        public IconTypes Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                RaisePropertyChanged("Icon");
            }
        }
        #endregion

        #region 公有方法

        /// <summary>
        /// 开始下载
        /// </summary>
        public void StartDownload(Action<string,bool> downloadComplete)
        {
            _downloadComplete = downloadComplete;
            // Stops a transfer started by an earlier call before the field is overwritten, so this
            // task does not keep a running download it can no longer reach.
            if (_downloadService != null)
            {
                _downloadService.StopHttp();
            }
            _downloadService = BusinessFactory.GetInstance().GetDownloadService();
            // The handlers are attached before DownloadLocalFile starts, so progress and
            // completion from the very start of the transfer reach this task.
            _downloadService.OnProcess = OnProcess;
            _downloadService.OnReturnComplete = OnReturnComplete;
            _downloadService.DownloadLocalFile(DownloadUrl, LocalFilePath);
        }

        /// <summary>
        /// 停止下载
        /// </summary>
        public void StopDownload()
        {
            if (_downloadService != null)
            {
                _downloadService.StopHttp();
            }
            // State and rate are reset even when no service has been created yet.
            DownloadState = LocalDownloadState.Canceled;
            DownloadRate = string.Empty;
        }

        #endregion

        #region 私有方法

        private void OnProcess(float f, long l, long arg3)
        {
            // Only the first argument is used; for f = 42.5 the text becomes 42.50%, with the
            // decimal separator of the current culture.
            DownloadRate = string.Format("{0}%", f.ToString("F2"));
        }

        private void OnReturnComplete(bool isSuccess, string s, object arg3)
        {
            if (isSuccess)
            {
                DownloadState = LocalDownloadState.Downloaded;
                // The use record is sent only after a successful download.
                RecordUseInfo(ResourceNo, SubContentType);
            }
            else
            {
                if (IsRedownload)
                {
                    string resourceName = string.Empty;
                    // A name longer than 12 characters is cut to its first 11 plus an ellipsis, so
                    // a 15-character name becomes 11 characters and "...", 14 in all; a name of 12
                    // or fewer characters stays whole.
                    if (ResourceName.Length > 12)
                    {
                        resourceName = ResourceName.Substring(0, 11) + "...";
                    }
                    else
                    {
                        resourceName = ResourceName;
                    }
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg("【"+resourceName + "】"+LanguageFactory.GetStringByKey("PrepareCenter_RedownloadFailed"),LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OK);
                }
                // The failure is logged with the service's message whether or not a message box
                // was shown.
                Log.Write(Log.LogType.Error, s, "资源本地下载失败", "");
                DownloadState = LocalDownloadState.DownloadFailed;
            }
            // Reset after both outcomes, so the flag applies only to the download that just
            // finished.
            IsRedownload = false;
            // Called last, after DownloadState and IsRedownload are already updated, so the
            // callback sees the final state.
            if (_downloadComplete != null)
            {
                _downloadComplete.Invoke(SessionId, isSuccess);
            }
        }

        private void RecordUseInfo(string resourceNo, string subContentType)
        {
            var recordContentUseInfo = new RecordContentuseInfoReq();
            recordContentUseInfo.contentNo = resourceNo;//资源编码
            recordContentUseInfo.useNum = "1";//下载数量
            recordContentUseInfo.useType = "3";//使用（1-浏览，2-引用，3-下载）
            recordContentUseInfo.type = subContentType;//资源标识
            // The response callback is empty, so a failed or slow record request does not change
            // this task's state.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RecordContentuseInfoReq, RecordContentuseInfoResp>()
                .GetJsonData(recordContentUseInfo, (b, resp, e) => { }, true);
        }
        #endregion

    }
}
