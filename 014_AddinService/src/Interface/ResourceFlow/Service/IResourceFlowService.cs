/*
 * Runs a resource flow asynchronously. RunAsync takes the resource and a ResourceFlowEnum control
 * value, and defaults to the Edit show type, a null reserve and Normal level. Progress and
 * completion arrive by event, and Cancel stops the run.
 */
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;

namespace AddinService.Interface.ResourceFlow.Service
{
    public interface IResourceFlowService
    {
        event ResourceCompletedEventHandler ResourcePrepareComplete;    //资源准备完成事件
        event ResourceProgressEventHandler ResourceProgress;            //进度通知事件
        void RunAsync(object resource, ResourceFlowEnum control, ResourceShowType showType = ResourceShowType.Edit,object reserve = null, ResourceLevel level = ResourceLevel.Normal);
        void Cancel();
    }
}
