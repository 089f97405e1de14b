/*
 * Extracts a downloaded archive into a folder beside it, named after the archive without its
 * extension, and then points the resource's Uri at that folder. RunAsync clears the target folder
 * and asks the extract service what kind of archive it is. For an encrypted archive it gets a
 * password from GetZipPassoword through the dispatcher, and it then starts extraction on the
 * BackgroundWorker. Failures before that start raise UnzipCompleted with a localized unzip error.
 * The worker's progress and completion are relayed through UnzipProgress and UnzipCompleted, and
 * DoCancel asks the worker to cancel.
 */
using System;
using System.ComponentModel;
using AddinService.EventArgs.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourceFlow.Base;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceFlow.Component
{
    public class DefaultResourceUnzip : IUnzip, ICancelable
    {
        /// <summary>
        /// The reference is readonly, but its UriInfo.Uri is overwritten with the unzip folder when
        /// the worker completes.
        /// </summary>
        private readonly ResourceInfo _resourceInfo;
        private string _unZipPath;

        /// <summary>
        /// One worker per instance; the extract service runs on it and reports progress and
        /// completion through its events.
        /// </summary>
        private readonly BackgroundWorker _backgroundWorker = new BackgroundWorker();
        public DefaultResourceUnzip(ResourceInfo resourceInfo)
        {
            _resourceInfo = resourceInfo;
        }
        public bool IsCanCancel()
        {
            return true;
        }

        public void DoCancel()
        {
            _backgroundWorker.CancelAsync();
        }
        /// <summary>
        /// Static, so RunAsync setup is serialized across all instances; extraction itself keeps
        /// running after the lock is released.
        /// </summary>
        private static readonly object SyncRoot = new object();
        ///<summary>
        /// 异步解压文件
        ///</summary>
        public bool RunAsync()
        {
            lock (SyncRoot)
            {
                if (string.IsNullOrEmpty(_resourceInfo.UriInfo.Uri))
                {
                    Log.Write(Log.LogType.Error, "DefaultResourceUnzip.UnzipDoWork 未设置解压文件信息", "", "");
                    ErrorHandler();
                    return false;
                }
                // The target folder is deleted first, so no files from an earlier extraction
                // remain mixed in.
                _unZipPath = GetLocalPath();
                FileUtils.DeleteWholeDir(_unZipPath);
                var extraService = BusinessFactory.GetInstance().GetExExtractService();

                var zipFileType = extraService.CheckFile(_resourceInfo.UriInfo.Uri);
                bool ret = true;
                switch (zipFileType)
                {
                    case AddinService.Enum.BusinessFramework.ZipFileType.Encryption:
                        // The password handler is called through DispatcherUtils.Invoke and sets
                        // ret from its result; with no handler attached, ret stays true and
                        // extraction proceeds without a password.
                        DispatcherUtils.Invoke(new Action(() =>
                       {
                           if (GetZipPassoword != null)
                           {
                               UnZipGetPasswordEventArgs pw;
                               // The handler has to assign pw; if IsSuccess is false, its
                               // ErrorInfo is logged and the unzip aborts.
                               GetZipPassoword(this, out pw);
                               if (!pw.IsSuccess)
                               {
                                   Log.Write(Log.LogType.Error, "DefaultResourceUnzip.UnzipDoWork：", pw.ErrorInfo, "");
                                   ret = false;
                                   return;
                               }
                               // Stored on the extract service so that the following
                               // ExtractFileAsync call can use it.
                               extraService.ZipFilePassWord = pw.ZipPassword;
                               ret = true;
                           }
                       }));
                        break;
                    // An Error archive fails at once; any type other than Encryption and Error
                    // falls through and extracts without a password.
                    case AddinService.Enum.BusinessFramework.ZipFileType.Error:
                        Log.Write(Log.LogType.Error, "DefaultResourceUnzip.UnzipDoWork：解压错误", "", "");
                        ErrorHandler();
                        return false;
                }
                if (!ret)
                {
                    ErrorHandler();
                    return ret;
                }
                try
                {
                    // Handlers are added on every call to the same worker, so calling RunAsync
                    // twice on one instance raises the completion event twice.
                    _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
                    _backgroundWorker.ProgressChanged += _backgroundWorker_ProgressChanged;
                    extraService.ExtractFileAsync(_resourceInfo.UriInfo.Uri, _unZipPath, _backgroundWorker);
                }
                catch (Exception e1)
                {
                    // An exception thrown while starting is logged with its stack trace and
                    // becomes a failed UnzipCompleted.
                    Log.Write(Log.LogType.Error, "DefaultResourceUnzip.UnzipDoWork：" + e1.StackTrace, "", "");
                    ErrorHandler();
                    return false;
                }

                // True only means extraction has started; the final outcome arrives through
                // UnzipCompleted.
                return true;
            }
        }

        private void _backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (UnzipProgress != null)
            {
                var p = new ProgressEventArgs
                            {
                                CurrentProcess = AddinService.Enum.ResourceFlow.ResourceCurrentProcess.DecompressionResource,
                                ProgressPercentage = e.ProgressPercentage
                            };
                UnzipProgress(this, p);
            }
        }

        /// <summary>
        ///  获取本地地址
        /// </summary>
        public string GetLocalPath()
        {
            if (string.IsNullOrEmpty(_resourceInfo.UriInfo.Uri))
            {
                global::MelroRex.LaunchUtils.Log.Write(global::MelroRex.LaunchUtils.Log.LogType.Error, "DefaultResourceUnzip.GetLocalPath 未设置解压文件信息", "", "");
                return "";
            }
            string zipPath = _resourceInfo.UriInfo.Uri;
            string localPath = global::MelroRex.LaunchUtils.FileUtils.GetFileNameNoneExt(zipPath);
            string currentPath = global::MelroRex.LaunchUtils.FileUtils.GetFilePath(zipPath);

            //有的资源文件名中含有空格，导致解压失败以及其他系列问题
            localPath = localPath.Trim();
            return currentPath + localPath;
        }

        /// <summary>
        /// Does nothing; the archive path always comes from the ResourceInfo given to the
        /// constructor.
        /// </summary>
        public void SetZipFilePath(string zipPath)
        {
        }

        public event ResourceGetZipPassowordEventHandler GetZipPassoword;
        public event ResourceCompletedEventHandler UnzipCompleted;
        public event ResourceProgressEventHandler UnzipProgress;


        protected virtual void OnUnzipCompleted(CompletedEventArgs e)
        {
            ResourceCompletedEventHandler handler = UnzipCompleted;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Uri is set to the unzip folder before reporting, even after cancellation or an error;
        /// success needs both no cancellation and no error.
        /// </summary>
        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _resourceInfo.UriInfo.Uri = _unZipPath;
            var args = new CompletedEventArgs
            {
                IsSuccess = !e.Cancelled && e.Error == null,
                ErrorMessage = e.Error != null ? e.Error.Message : ""
            };

            OnUnzipCompleted(args);
        }

        /// <summary>
        /// Every failure before extraction starts goes through here, so listeners get one
        /// UnzipCompleted with IsSuccess false.
        /// </summary>
        private void ErrorHandler()
        {
            var args = new CompletedEventArgs
            {
                ErrorMessage = LanguageFactory.GetStringByKey("ResourceFlow_UnzipError"),
                IsSuccess = false
            };
            OnUnzipCompleted(args);
        }
    }
}
