/*
 * Cancelable download step: given a ResourceInfo, DownloadDoWork runs and raises ProgressChanged
 * and WorkerCompleted. GetLocalPath reports where the file lands, and the nonCacheFile flag is
 * passed straight through.
 */
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourceFlow.Base;
using AddinService.Model.Resource;

namespace AddinService.Interface.ResourceFlow.Component
{
    public interface IResourceDownload : ICancelable
    {
        event ResourceProgressEventHandler ProgressChanged;         //增加进度通知事件 
        event ResourceCompletedEventHandler WorkerCompleted;        //异步调用完成触发事件
        string GetLocalPath();
        void DownloadDoWork(bool nonCacheFile);
        void SetResourceInfo(ResourceInfo resourceInfo);
    }

}
