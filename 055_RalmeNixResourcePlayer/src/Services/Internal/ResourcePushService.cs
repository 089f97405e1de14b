using System.Windows;
using AddinService.Interface.ResourcePlayer.Service;

namespace RalmeNix.ResourcePlayer.Services.Internal
{
    /// <summary>
    /// 资源推送服务：把任意资源对象（资源信息、资源列表项、任务记录……）推送给学生，
    /// 由公共推送（CommonUIControl 的 PushService）转换资源并按分组或全班推送。
    /// </summary>
    internal class ResourcePushService : IResourcePushService
    {
        public void PushResource(object storage, Window owner, bool needGroup)
        {
            new CommonUIControl.PushManger.PushService().PushResource(storage, ContextService.AddInDataCtx, owner, needGroup);
        }
    }
}
