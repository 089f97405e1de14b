/*
 * Pushes a resource by handing it to a new PushService together with the shared add-in context,
 * the resource's owner and the caller's grouping flag.
 */
using AddinService.Model.Resource;
using RalmeNix.GeneralFile.Service;
using RalmeNix.CommonUIControl.PushManger;
namespace RalmeNix.GeneralFile.Model
{
    public class GeneralFilePush : AddinService.Interface.ResourcePlayer.Component.Editor.IResourcePush
    {
        #region IResourcePush 成员
        public void Dispose()
        {
            
        }

        public void Push(ResourceInfo resourceInfo,bool needGroup)
        {
            PushService p = new PushService();
            // Reading AddInDataCtx first refreshes the shared context from the current one. The
            // last argument is always false.
            p.PushResource(resourceInfo, ContextService.AddInDataCtx, resourceInfo.Owner,needGroup, false);
        }
        #endregion

    }
}
