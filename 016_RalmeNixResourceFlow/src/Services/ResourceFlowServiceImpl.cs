using System;
using AddinService.Enum.ResourceFlow;
using AddinService.EventArgs.Resource;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.GlobalLanguage;
using RalmeNix.ResourceFlow.Component;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.ResourceFlow.Services
{
    /// <summary>
    /// 资源流程实现服务
    /// </summary>
    internal class ResourceFlowServiceImpl : ResourceFlowService
    {
        /// <summary>
        /// Only the most recent flow is kept, so Cancel affects only the last call to RunAsync.
        /// </summary>
        private ResourceFlowBiz _resourceFlowBiz;

        /// <summary>
        /// 资源流程实现服务
        /// </summary>
        public ResourceFlowServiceImpl()
        {
            ComponentRegister.Register();
        }

        /// <summary>
        /// 异步执行资源开启的流程。这步需要执行异步操作，可能需要下载资源，可以通过ResourcePrepareComplete事件获运行结果。
        /// </summary>
        /// <param name="resource">资源实体，从服务直接转换过来资源信息实体。如果是未知资源，请使用ResourceInfoConverter服务转换出服务特有的资源信息、资源实体。
        /// 目前流程描述：
        /// 网络资源：获取服务资源信息
        /// 课件资源：调用WEB课堂课件获取相关课件
        /// 本地资源：已本地资源来打开
        /// </param>
        /// <param name="control">资源流程控制</param>
        /// <param name="showType">资源展现类型</param>
        /// <param name="reserve">保留参数备用</param>
        /// <param name="level">描述教学过程中资源在教学中所处位置</param>
        public override void RunAsync(object resource, ResourceFlowEnum control, AddinService.Enum.Resource.ResourceShowType showType = AddinService.Enum.Resource.ResourceShowType.Normal, object reserve = null, AddinService.Enum.ResourcePlayer.ResourceLevel level = AddinService.Enum.ResourcePlayer.ResourceLevel.Normal)
        {
            var resourceInfo = ResourceInfoConverterStorage.ToResourceInfo(resource);
            if (resourceInfo == null)
            {
                // A failed conversion is reported through the completion event, not by throwing.
                OnResourcePrepareComplete(this, new CompletedEventArgs() { ErrorMessage = LanguageFactory.GetStringByKey("ResourceFlow_QueryResourceInfoError"), IsSuccess = false });
                return;
            }
            // The reserve argument is used only when the resource carries no reserve of its own;
            // an existing AddInfo is then replaced as a whole.
            if (resourceInfo.AddInfo == null|| resourceInfo.AddInfo.Reserve == null) {
                resourceInfo.AddInfo = new ResourceAddInfo() {Reserve=reserve}  ;
            }
            resourceInfo.ShowType = showType;
            resourceInfo.Level = level;
             // Each call builds a new flow, and an earlier flow keeps its event subscriptions to
             // this service.
             _resourceFlowBiz = new ResourceFlowBiz(resourceInfo, control, SystemConstValue.ResourcePath);
            // The handlers are attached before RunAsync, so a result that arrives early is still
            // delivered.
            _resourceFlowBiz.ResourcePrepareComplete += OnResourcePrepareComplete;
            _resourceFlowBiz.ResourceProgress += OnResourceProgress;
            _resourceFlowBiz.RunAsync();
        }

        /// <summary>
        /// 取消异步加载
        /// </summary>
        public override void Cancel()
        {
            if (_resourceFlowBiz != null)
            {
                _resourceFlowBiz.Cancel();
            }
        }
    }
}
