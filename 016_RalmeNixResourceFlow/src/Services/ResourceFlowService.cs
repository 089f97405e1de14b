/*
 * Base resource flow service that declares the progress and completion events and the protected
 * helpers that raise them. RunAsync and Cancel are empty here, so a caller of this class gets no
 * event at all. ResourceFlowServiceImpl overrides both and forwards its ResourceFlowBiz events
 * through these helpers. The factory hands out that subclass.
 */
using System;
using AddinService.Enum.ResourceFlow;
using AddinService.EventArgs.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourceFlow.Service;

namespace RalmeNix.ResourceFlow.Services
{
    /// <summary>
    /// 资源流程服务
    /// </summary>
    internal class ResourceFlowService : IResourceFlowService
    {
        /// <summary>
        /// 资源准备完成
        /// </summary>
        public event ResourceCompletedEventHandler ResourcePrepareComplete;

        /// <summary>
        /// 资源处理进度
        /// </summary>
        public event ResourceProgressEventHandler ResourceProgress;

        /// <summary>
        /// 异步执行资源开启的流程。这步需要执行异步操作，可能需要下载资源，可以通过ResourcePrepareComplete事件获运行结果。
        /// </summary>
        /// <param name="resource">资源实体，从服务直接转换过来资源信息实体。如果是未知资源，请使用ResourceInfoConverter服务转换出服务特有的资源信息、资源实体。
        /// 目前流程描述：
        /// 网络资源：获取服务资源信息
        /// 课件资源：调用WEB课堂课件获取相关课件
        /// 本地资源：已本地资源来打开
        /// </param>
        /// <param name="control">执行控制</param>
        public virtual void RunAsync(object resource, ResourceFlowEnum control, AddinService.Enum.Resource.ResourceShowType showType = AddinService.Enum.Resource.ResourceShowType.Normal, object reserve = null, AddinService.Enum.ResourcePlayer.ResourceLevel level = AddinService.Enum.ResourcePlayer.ResourceLevel.Normal)
        {
            
        }

        /// <summary>
        /// 取消异步加载
        /// </summary>
        public virtual void Cancel()
        {
        }

        /// <summary>
        /// 进度
        /// </summary>
        /// <param name="sender">发送源</param>
        /// <param name="e">处理事件</param>
        protected virtual void OnResourceProgress(object sender, ProgressEventArgs e)
        {
            // Copying the delegate into a local first means that a subscriber removed between the
            // null check and the call cannot cause a null invocation.
            var handler = ResourceProgress;
            if (handler != null)
            {
                // The sender is passed through as given. When this helper is subscribed to
                // ResourceFlowBiz events, the sender is the ResourceFlowBiz, not this service.
                handler(sender, e);
            }
        }

        /// <summary>
        /// 完成
        /// </summary>
        /// <param name="sender">发送源</param>
        /// <param name="e">处理事件</param>
        protected virtual void OnResourcePrepareComplete(object sender, CompletedEventArgs e)
        {
            // Uses the same local-copy pattern. Handlers run synchronously on whichever thread
            // calls this helper.
            var handler = ResourcePrepareComplete;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
