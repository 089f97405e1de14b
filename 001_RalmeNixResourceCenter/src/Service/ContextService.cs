/*
 * Keeps one shared ResourceCenterContext and refreshes it from the host's current context every
 * time AddInDataCtx is read. The getter asks the business launch factory's context manager for the
 * current IContext, copies its values onto the static instance, and returns that same instance.
 * Members that the host context does not supply are never written here, so they keep whatever the
 * resource center code last stored in them.
 */
using RalmeNix.ResourceCenter;
using AddinService.Interface.Context;

namespace RalmeNix.ResourceCenter.Service
{
    class ContextService
    {
        /// <summary>
        /// AddIn数据上下文
        /// </summary>
        static readonly ResourceCenterContext _addInDataCtx = new ResourceCenterContext();

        /// <summary>
        /// AddIn数据上下文
        /// </summary>
        public static ResourceCenterContext AddInDataCtx
        {
            get
            {
                // The sync runs on every read, so callers always see the host's latest values
                // without having to refresh the context themselves.
                SyncContextData(RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);

                return _addInDataCtx;
            }
        }

        static void SyncContextData(IContext context)
        {
            // With no current context the previous values stay in place rather than being cleared.
            if (context == null)
                return;

            // Only the IContext members are assigned; ContextType and the resource center members
            // (ResourceCenterJoint, LastUseFirstTableItem, CurrentChapterInfo and the public
            // fields) are left untouched by the sync.
            _addInDataCtx.RunType = context.RunType;
            _addInDataCtx.SystemModel = context.SystemModel;
            _addInDataCtx.TeachModel = context.TeachModel;
            _addInDataCtx.LoginID = context.LoginID;
            _addInDataCtx.CurrentLoginUser = context.CurrentLoginUser;
            _addInDataCtx.UserTeachingInfo = context.UserTeachingInfo;
            _addInDataCtx.UserTeachingInfos = context.UserTeachingInfos;
            _addInDataCtx.CurrentCourseware = context.CurrentCourseware;
            _addInDataCtx.CurrentLessonPackage = context.CurrentLessonPackage;
            _addInDataCtx.Proxy = context.Proxy;
            _addInDataCtx.SystemConfig = context.SystemConfig;
            _addInDataCtx.VncInfo = context.VncInfo;
            _addInDataCtx.Environment = context.Environment;
            _addInDataCtx.IsAnweModel = context.IsAnweModel;
            _addInDataCtx.IsLicenseExpired = context.IsLicenseExpired;
        }
    }
}
