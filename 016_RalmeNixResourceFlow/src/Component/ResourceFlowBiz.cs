/*
 * Runs one resource through up to four stages in a fixed order: detail query, download, decryption
 * and unzip. Each stage is gated by a bit in the control mask and by what the resource type needs.
 * On success, each stage's completion handler starts the next stage, and failures reported by a
 * stage go to OnResourcePrepareComplete, which delivers the result with the current resource info
 * attached. A skipped stage calls the next completion handler directly with a synthesized success,
 * so the chain always moves forward the same way. Progress events carry the current stage and a
 * step total counted from the mask, which PreHandleMask prunes just before the download stage.
 */
using System;
using AddinService.EventArgs.Resource;
using AddinService.Component.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Enum.Resource;
using System.ComponentModel;
using RalmeNix.Utils;
using RalmeNix.Core.Interface.Addin;
using AddinService.Utils;
using RalmeNix.ResourceFlow.Services;
using AddinService.EventHandler.Resource;
using AddinService.Enum.ResourceFlow;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceFlow.Component
{
    /// <summary>
    /// 资源流程业务
    /// </summary>
    class ResourceFlowBiz
    {
        /// <summary>
        /// 资源信息
        /// </summary>
        AddinService.Model.Resource.ResourceInfo _resourceInfo;
        /// <summary>
        /// 资源控制全局变量
        /// </summary>
        ResourceFlowEnum _controlMask;
        /// <summary>
        /// 默认下载目录
        /// </summary>
        readonly string _defaultDownloadRootPath;
        /// <summary>
        /// 事件，通知资源准备完成
        /// </summary>
        public ResourceCompletedEventHandler ResourcePrepareComplete;
        /// <summary>
        /// 事件，通知进度
        /// </summary>
        public event ResourceProgressEventHandler ResourceProgress;
        /// <summary>
        /// 资源获取详情工作任务
        /// </summary>
        ResourceWorker _resourceDetailsWorker;
        /// <summary>
        /// 下载资源
        /// </summary>
        IResourceDownload _resourceDownload;
        /// <summary>
        /// 解密接口
        /// </summary>
        ResourceWorker _decryptionWorker;
        /// <summary>
        /// 解密接口
        /// </summary>
        ISyncResourceDecryption _resourceDecryption;
        /// <summary>
        /// 资源解压接口
        /// </summary>
        IUnzip _resourceUnzip;

        /// <summary>
        /// 资源准备完成通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnResourcePrepareComplete(object sender, CompletedEventArgs e)
        {
            // The result always carries the current _resourceInfo field, replacing whatever
            // ResourceInfo the stage put in the arguments; after a failed detail query that is the
            // info from before the query.
            e.ResourceInfo = _resourceInfo;
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            ResourceCompletedEventHandler handler = ResourcePrepareComplete;
            if (null != handler)
                handler(sender, e);
        }

        protected virtual void OnResourceProgress(ProgressEventArgs e)
        {
            // Same local-copy pattern as the completion notice; progress is always raised with
            // this instance as the sender.
            ResourceProgressEventHandler handler = ResourceProgress;
            if (null != handler)
                handler(this, e); 
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="control"></param>
        public ResourceFlowBiz(AddinService.Model.Resource.ResourceInfo resourceInfo, ResourceFlowEnum control, string defaultDownloadRootPath)
        {
            // No null check here: a null resourceInfo is only rejected when RunAsync reaches
            // GetResourceDetails.
            _resourceInfo = resourceInfo;
            // The mask is held in a mutable field because PreHandleMask later clears bits from it,
            // which changes both which later stages run and the step total reported with progress.
            _controlMask = control;
            //不要在构造函数里面做耗时的工作
           _defaultDownloadRootPath = defaultDownloadRootPath;
        }

        public void RunAsync()
        {
            // Null resource info throws ArgumentException on the calling thread, and when the
            // detail query is skipped, DownLoad starts on the calling thread as well.
            GetResourceDetails();
        }

        public void Cancel()
        {
            // Only the download stage can be cancelled this way; before DownLoad has created the
            // download object this does nothing, and the query, decryption and unzip workers are
            // not touched.
            if (null != _resourceDownload)
            {
                _resourceDownload.DoCancel();
            }
        }

        /// <summary>
        /// 异步访问资源详情
        /// </summary>
        private void GetResourceDetails()
        {
            if (null == _resourceInfo)
            {
                throw new ArgumentException("_resourceInfo is null");
            }
            // Details are queried only when all of these hold: the QueryDetails bit is set, the
            // type needs details, a NewApp has a non-empty Id, and CheckResourceLevel allows it.
            // For example, a NewApp with an empty Id goes straight to DownLoad even with
            // QueryDetails set.
            bool isNeedGetDetails = EnumUtils.IsNeedQueryDetails(_resourceInfo.TypeInfo.TypeHot);
            bool isIdCanNotNull = true;
            if (_resourceInfo.TypeInfo.TypeHot == HotType.NewApp)
            {
                isIdCanNotNull = (!string.IsNullOrEmpty(_resourceInfo.Id));
            }
            if (((_controlMask.GetNumberByEnum() & ResourceFlowEnum.QueryDetails.GetNumberByEnum()) == ResourceFlowEnum.QueryDetails.GetNumberByEnum()) && isNeedGetDetails && isIdCanNotNull && CheckResourceLevel(_resourceInfo))
            {
                // Reported before PreHandleMask has run, so the step total here counts the mask as
                // it was passed to the constructor.
                ReportProgress(ResourceCurrentProcess.GetResourceDetails, 0); 
                // _resourceDetailsWorker_DoWork checks that its argument is a DetailsEventArgs and
                // fails otherwise.
                var eventArgs = new DetailsEventArgs() {ResourceInfo = _resourceInfo};
                _resourceDetailsWorker = new ResourceWorker(eventArgs);
                _resourceDetailsWorker.DoWork += _resourceDetailsWorker_DoWork;
                _resourceDetailsWorker.WorkerCompleted += _resourceDetailsWorker_WorkerCompleted;
                // The flow continues in _resourceDetailsWorker_WorkerCompleted, which calls
                // DownLoad on success.
                _resourceDetailsWorker.RunAsync();
            }
            else
            {
                this.DownLoad();
            }
        }

        /// <summary>
        /// 检查资源级别，防止没有权限的用户转移资源
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <returns></returns>
        private bool CheckResourceLevel(AddinService.Model.Resource.ResourceInfo resourceInfo)
        {
            //只有实训应用资源和VR资源需要检测
            if ((resourceInfo.TypeInfo.TypeHot == HotType.App)||(resourceInfo.TypeInfo.TypeHot==HotType.VR))
            {
                //用户为免费用户应该抛出异常
                if (_resourceInfo.Level!=AddinService.Enum.ResourcePlayer.ResourceLevel.Free&&ContextService.AddInDataCtx.RunType!=AddinService.Enum.RunType.Offline)
                {
                    // App and VR resources that are not Free are refused while running online; the
                    // level is read from the _resourceInfo field, which is the same object
                    // GetResourceDetails passes in.
                    return false;
                }
            }
            // Every other type, and any resource in an Offline run, passes.
            return true;
        }

        /// <summary>
        /// 访问详情并完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _resourceDetailsWorker_WorkerCompleted(object sender, CompletedEventArgs e)
        {
            if (e.IsSuccess)
            {
                // The returned info replaces the field, so DownLoad works on the info that has
                // ResourceDetails filled.
                _resourceInfo = e.ResourceInfo;
                DownLoad();
            }
            else
            {
                // The localized default is used only when the worker supplied no message.
                e.ErrorMessage = string.IsNullOrEmpty(e.ErrorMessage)
                                     ? LanguageFactory.GetStringByKey("ResourceFlow_QueryResDetailError")
                                     : e.ErrorMessage;
                this.OnResourcePrepareComplete(this, e); 
            }
        }

        /// <summary>
        /// 异步获取资源详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private CompletedEventArgs _resourceDetailsWorker_DoWork(object sender, ResourceEventArgsBase e)
        {
            try
            {
                var completedEventArgs = new CompletedEventArgs();
                // Any other argument type becomes a failure with no message, which the completion
                // handler then fills with its default text.
                if (!(e is DetailsEventArgs))
                {
                    completedEventArgs.IsSuccess = false;
                    return completedEventArgs;
                }
                string err;
                RalmeNix.JsonModel.Interface.IRespBase resourceDetails;
                // ResourceDetailsStorage supplies the details and an error text; the details are
                // stored on _resourceInfo even when the call reports failure.
                bool result = ResourceDetailsStorage.GetResourceInfo(_resourceInfo.TypeInfo.TypeHot, _resourceInfo.ShowType, _resourceInfo, out resourceDetails, out err);
                completedEventArgs.IsSuccess = result;
                _resourceInfo.ResourceDetails = resourceDetails;
                completedEventArgs.ResourceInfo = _resourceInfo;
                completedEventArgs.ErrorMessage = err;
                return completedEventArgs;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the result shown to the user carries
                // only the localized message.
                Log.Write(Log.LogType.Error, ex, string.Empty, string.Empty);
                var completedEventArgs = new CompletedEventArgs { ErrorMessage = LanguageFactory.GetStringByKey("ResourceFlow_QueryResourceDetailError"), IsSuccess = false };
                // Failure is returned, so the completion handler raises the completion event for it.
                return completedEventArgs;
            }
        }   
 
        /// <summary>
        /// 下载资源
        /// </summary>
        private void DownLoad()
        {
            

            // Computed from the TypeInfo as it is now, before the detail merge below may replace
            // TypeInfo; PreHandleMask later reads the replaced one.
            bool isNeedDownload = EnumUtils.IsNeedDownload(_resourceInfo.TypeInfo.TypeHot);
            bool uriIsStream = false;
            // Detail fields are merged only when downloading is requested and needed, the resource
            // is Free or the run is Offline, and the same detail conditions as in
            // GetResourceDetails hold with ResourceDetails present.
            if (((int) _controlMask).IsContainMask(((int) ResourceFlowEnum.ResourceDownload)) && isNeedDownload)
            {
                if (_resourceInfo.Level == AddinService.Enum.ResourcePlayer.ResourceLevel.Free || ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Offline)//免费用户只允许下载免费资源
                {
                    bool isNeedGetDetails = EnumUtils.IsNeedQueryDetails(_resourceInfo.TypeInfo.TypeHot);
                    bool isIdCanNotNull = true;
                    if (_resourceInfo.TypeInfo.TypeHot == HotType.NewApp)
                    {
                        isIdCanNotNull = (!string.IsNullOrEmpty(_resourceInfo.Id));
                    }
                    if (((int)_controlMask).IsContainMask((int)ResourceFlowEnum.QueryDetails) && isNeedGetDetails && isIdCanNotNull && _resourceInfo.ResourceDetails!=null)
                    {
                        // ToResourceInfo returns null when its converter throws, which leaves the
                        // info unchanged; for a details type with no registered converter it
                        // throws ArgumentException, and this method does not catch that.
                        var resourceDetails = ResourceInfoConverterStorage.ToResourceInfo(_resourceInfo.ResourceDetails);
                        if (resourceDetails != null)
                        {
                            // Only these four members are copied from the converted details;
                            // everything else in the info stays as it was.
                            _resourceInfo.UriInfo = resourceDetails.UriInfo;
                            _resourceInfo.TypeInfo = resourceDetails.TypeInfo;
                            _resourceInfo.EncryptInfo = resourceDetails.EncryptInfo;
                            _resourceInfo.AuthorId = resourceDetails.AuthorId;
                        }
                    }
                }
            }
            uriIsStream = _resourceInfo.UriInfo.IsStream;
            // With DownloadStream set, a streaming resource is downloaded from its RemoteUri
            // instead; IsStream is cleared on the info itself, so later steps treat it as a normal
            // file.
            if (uriIsStream && ((int) _controlMask).IsContainMask((int) ResourceFlowEnum.DownloadStream))
            {
               
                uriIsStream = false;
                _resourceInfo.UriInfo.IsStream = false;
                _resourceInfo.UriInfo.Uri = _resourceInfo.UriInfo.RemoteUri;
            }

            // Offline, streaming is not used, so the resource is sent down the download branch;
            // only the local flag is cleared, and UriInfo.IsStream stays true, which makes a
            // failed download report the stream-not-supported-offline message.
            if (uriIsStream&&ContextService.AddInDataCtx.RunType==AddinService.Enum.RunType.Offline)
            {
                uriIsStream=false;
                
            }
            // A real download needs three things: the ResourceDownload bit, a non-streaming URI
            // and a type that needs downloading; otherwise the download stage is skipped.
            if (((int)_controlMask).IsContainMask((int)ResourceFlowEnum.ResourceDownload) && !uriIsStream && isNeedDownload)
            {
               
                // PreHandleMask runs before the progress report so the step total reflects the
                // pruned mask, and before Decryption and UnZip, which read the bits it clears.
                PreHandleMask();
                this.ReportProgress(ResourceCurrentProcess.DownloadResource, 0);
                // The object is kept in a field because Cancel uses it and Decryption asks it for
                // the local file path.
                _resourceDownload = new DefaultResourceDownload(_defaultDownloadRootPath);
                _resourceDownload.SetResourceInfo(_resourceInfo);
                _resourceDownload.ProgressChanged += _resourceDownload_ProgressChanged;
                _resourceDownload.WorkerCompleted += _resourceDownload_WorkerCompleted;
                try
                {
                    bool isNeedZipDownload = ((int)_controlMask).IsContainMask((int)ResourceFlowEnum.IsNeedZipDownload);
                    _resourceDownload.DownloadDoWork(isNeedZipDownload);//压缩包下载已在底层处理
                }
                catch (Exception ex)
                {
                    // Only exceptions thrown during the DownloadDoWork call are caught here; they
                    // end the flow with a localized download error.
                    Log.Write(Log.LogType.Error, ex.StackTrace, string.Empty, string.Empty);
                    var completedEventArgs = new CompletedEventArgs { 
                        IsSuccess = false, 
                        ResourceInfo = _resourceInfo,
                        ErrorMessage = LanguageFactory.GetStringByKey("ResourceFlow_DownloadResError")
                    };
                    this.OnResourcePrepareComplete(this, completedEventArgs);
                }
            }
            else
            {
                // The skip branch still prunes the mask, then calls the download completion
                // handler directly with a success that carries the current info, so the chain
                // continues to Decryption without any download object being created.
                this.PreHandleMask();
                CompletedEventArgs downloadCompletedEventArgs = new CompletedEventArgs { IsSuccess = true, ResourceInfo = _resourceInfo };
                // A streaming resource still shows the download stage at 0 percent, so listeners
                // see that stage begin.
                if (uriIsStream)
                {
                    this.ReportProgress(ResourceCurrentProcess.DownloadResource, 0);
                }
                this._resourceDownload_WorkerCompleted(this, downloadCompletedEventArgs);
            }
        }

        /// <summary>
        /// 资源下载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _resourceDownload_WorkerCompleted(object sender, CompletedEventArgs e)
        {
            if (e.IsSuccess)
            {
                // The info returned by the downloader replaces the field before Decryption reads
                // it.
                _resourceInfo = e.ResourceInfo;
                this.Decryption();
            }
            else
            {
                // On a download failure, IsStream is still true only in the offline streaming
                // case, where the local flag was cleared but the stored one was not.
                if (_resourceInfo.UriInfo.IsStream)
                {
                    e = new CompletedEventArgs { IsSuccess = false, ResourceInfo = _resourceInfo, ErrorMessage = LanguageFactory.GetStringByKey("ResourceFlow_StreamMediaNotSupportOffline") };
                    this.OnResourcePrepareComplete(this, e);
                }
                else
                { 
                    // The downloader's message is kept when it has one; otherwise the default text
                    // is used.
                    e.ErrorMessage = string.IsNullOrEmpty(e.ErrorMessage) ? LanguageFactory.GetStringByKey("ResourceFlow_DownloadResFail") : e.ErrorMessage;
                    this.OnResourcePrepareComplete(this, e); 
                }
            }
        }

        /// <summary>
        /// 下载过程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _resourceDownload_ProgressChanged(object sender, ProgressEventArgs e)
        {
            // Forwards the downloader's stage and percentage unchanged.
            this.ReportProgress(e.CurrentProcess, e.ProgressPercentage);
        }

        /// <summary>
        /// 资源解密
        /// </summary>
        private void Decryption()
        {
            bool uriIsStream = _resourceInfo.UriInfo.IsStream;
            // The Decryption bit survives PreHandleMask only when EncryptState matches the
            // success-decryption state; otherwise the else branch skips this stage.
            if (((int)_controlMask).IsContainMask((int)ResourceFlowEnum.Decryption) && !uriIsStream)
            {
                this.ReportProgress(ResourceCurrentProcess.DecryptionResource, 0);
                // Relies on a download object existing; when the download step was skipped but
                // decryption is still requested, the flow ends with a decrypt failure.
                if (null == _resourceDownload)
                {
                    this.OnResourcePrepareComplete(this, new CompletedEventArgs { IsSuccess = false, ResourceInfo = _resourceInfo, ErrorMessage = LanguageFactory.GetStringByKey("ResourceFlow_DecryptingFail") });
                    return;
                }
                // Decryption works on the file the downloader wrote, so it needs the downloader's
                // local path.
                string localPath = _resourceDownload.GetLocalPath();
                _resourceDecryption = new DefaultResourceDecryption(localPath);
                _resourceDecryption.SetResourceInfo(_resourceInfo);
                // A plain ResourceEventArgsBase is enough because _decryptionWorker_DoWork ignores
                // its arguments and uses _resourceDecryption instead.
                var completedEventArgs = new ResourceEventArgsBase();
                _decryptionWorker = new ResourceWorker(completedEventArgs);
                _decryptionWorker.DoWork += _decryptionWorker_DoWork;
                _decryptionWorker.ProgressChanged += _decryptionWorker_ProgressChanged;
                _decryptionWorker.WorkerCompleted += _decryptionWorker_WorkerCompleted;
                _decryptionWorker.RunAsync();
            }
            else
            {
                // Skipped decryption passes a synthesized success straight to the completion
                // handler, which moves on to UnZip.
                CompletedEventArgs eventArgs = new CompletedEventArgs { IsSuccess = true, ResourceInfo = _resourceInfo };
                this._decryptionWorker_WorkerCompleted(this, eventArgs);
            }
        }


        /// <summary>
        /// 资源解密完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _decryptionWorker_WorkerCompleted(object sender, AddinService.EventArgs.Resource.CompletedEventArgs e)
        {
            if (e.IsSuccess)
            {
                // On success, the info from the result replaces the field before UnZip builds its
                // worker from it.
                _resourceInfo = e.ResourceInfo;
                this.UnZip();
            }
            else
            {
                OnResourcePrepareComplete(this, e);
            }
        }

        /// <summary>
        /// 解密进度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _decryptionWorker_ProgressChanged(object sender, AddinService.EventArgs.Resource.ProgressEventArgs e)
        {
        }


        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="e"> </param>
        /// <returns></returns>
        private AddinService.EventArgs.Resource.CompletedEventArgs _decryptionWorker_DoWork(object sender, ResourceEventArgsBase e)
        {
            // DecryptionDoWork reports only a bool, so a failure gets a fixed localized message
            // rather than a specific cause.
            var completedEventArgs = new CompletedEventArgs { IsSuccess = _resourceDecryption.DecryptionDoWork(), ResourceInfo = _resourceInfo };
            if (!completedEventArgs.IsSuccess)
            {
                completedEventArgs.ErrorMessage = LanguageFactory.GetStringByKey("ResourceFlow_DecryptingFail");
            }
            return completedEventArgs;
        }

        /// <summary>
        /// 资源解压
        /// </summary>
        private void UnZip()
        {
            // The Unzip bit survives PreHandleMask only for the extensions that IsNeedUnzip
            // accepts.
            if (((int)_controlMask).IsContainMask((int)ResourceFlowEnum.Unzip))
            {
                this.ReportProgress(ResourceCurrentProcess.DecompressionResource, 0);
                // The unzip worker's completion goes straight to the final notice, ending the
                // flow.
                _resourceUnzip = new DefaultResourceUnzip(_resourceInfo);
                _resourceUnzip.UnzipCompleted += _resourceUnzip_UnzipCompleted;
                _resourceUnzip.UnzipProgress += _resourceUnzip_UnzipProgress;
                _resourceUnzip.RunAsync();
            }
            else
            {
                CompletedEventArgs eventArgs = new CompletedEventArgs { IsSuccess = true, ResourceInfo = _resourceInfo };
                // Without unzipping, the flow ends here with success.
                this.OnResourcePrepareComplete(this, eventArgs);
            }
        }

        private bool IsNeedUnzip(string ext)
        {
            // Compared exactly and case-sensitively against an extension with no leading dot:
            // "zip" matches, while "ZIP" or ".zip" do not, and null returns false.
            return (ext == "zip"
                    || ext == "zip_mm"
                    || ext == "st4");
        }
        private void _resourceUnzip_UnzipProgress(object sender, AddinService.EventArgs.Resource.ProgressEventArgs e)
        {
            // Only the percentage comes from the unzip worker; the stage is fixed to
            // decompression.
            this.ReportProgress(ResourceCurrentProcess.DecompressionResource, e.ProgressPercentage);
        }

        private void _resourceUnzip_UnzipCompleted(object sender, AddinService.EventArgs.Resource.CompletedEventArgs e)
        {
            // The unzip worker's sender is passed on, while the other stages report this instance
            // as the sender; the result's ResourceInfo is still replaced with the field.
            this.OnResourcePrepareComplete(sender, e);
        }

        /// <summary>
        /// 预处理资源流程
        /// </summary>
        private void PreHandleMask()
        {
            // A bit is kept only when the mask already has it and the resource needs that stage,
            // so the mask can only lose bits here.
            bool isNeedGetDetails = EnumUtils.IsNeedQueryDetails(_resourceInfo.TypeInfo.TypeHot);
            bool isNeedDownload = EnumUtils.IsNeedDownload(_resourceInfo.TypeInfo.TypeHot);
            bool isNeedUnZip = this.IsNeedUnzip(_resourceInfo.TypeInfo.FileExtension);
            // The states are compared as strings; a missing EncryptInfo or EncryptState counts as
            // no decryption needed.
            bool isNeedDecryption = _resourceInfo.EncryptInfo != null && _resourceInfo.EncryptInfo.EncryptState != null &&
                _resourceInfo.EncryptInfo.EncryptState.ToString() == AddinService.Model.Resource.ResourceEncryptStatus.GetSuccessDecryption().ToString();

            // Clearing QueryDetails changes only the step total, because the detail checks in
            // GetResourceDetails and DownLoad have already run by this point.
            if (!isNeedGetDetails || ((_controlMask.GetNumberByEnum() & ResourceFlowEnum.QueryDetails.GetNumberByEnum()) != ResourceFlowEnum.QueryDetails.GetNumberByEnum()))
            {
                this._controlMask &= ~ResourceFlowEnum.QueryDetails;
            }


            if (!isNeedDownload || ((_controlMask.GetNumberByEnum() & ResourceFlowEnum.ResourceDownload.GetNumberByEnum()) != ResourceFlowEnum.ResourceDownload.GetNumberByEnum()))
            {
                this._controlMask &= ~ResourceFlowEnum.ResourceDownload;
            }

            if (!isNeedUnZip || ((_controlMask.GetNumberByEnum() & ResourceFlowEnum.Unzip.GetNumberByEnum()) != ResourceFlowEnum.Unzip.GetNumberByEnum()))
            {
                this._controlMask &= ~ResourceFlowEnum.Unzip;
            }

            if (!isNeedDecryption || ((_controlMask.GetNumberByEnum() & ResourceFlowEnum.Decryption.GetNumberByEnum()) != ResourceFlowEnum.Decryption.GetNumberByEnum()))
            {
                this._controlMask &=  ~ResourceFlowEnum.Decryption;
            }
        }

        /// <summary>
        /// 报告进度
        /// </summary>
        /// <param name="currentProcess"> </param>
        /// <param name="progressPercentage"></param>
        private void ReportProgress(ResourceCurrentProcess currentProcess,int progressPercentage)
        {

            // TotalProcessNum counts the set bits in the mask. If QueryDetails, ResourceDownload,
            // Decryption and Unzip are single bits and all set, it is 4, and 3 once PreHandleMask
            // clears Decryption for an unencrypted resource; any other set bit counts too.
            ProgressEventArgs eventArgs = new ProgressEventArgs
                                              {
                                                  CurrentProcess = currentProcess,
                                                  ProgressPercentage = progressPercentage,
                                                  TotalProcessNum = ((uint)_controlMask.GetNumberByEnum()).GetBinaryOneCount()
                                              };
            this.OnResourceProgress(eventArgs);
        }
    }
}
