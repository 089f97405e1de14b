/*
 * Keeps one static ResourceFlowContext. Each time AddInDataCtx is read, that object is refreshed
 * from the host's current context before it is returned, so readers see the latest values in one
 * shared object.
 */
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon;

namespace RalmeNix.ResourceFlow.Services
{
    /// <summary>
    /// 数据上下文服务。所有的数据上下文的读取全部走这个服务。
    /// </summary>
    internal class ContextService
    {
        /// <summary>
        /// 教学助手数据上下文服务。
        /// </summary>
        private static readonly IContext _addInDataCtx = new ResourceFlowContext();

        public static IContext AddInDataCtx
        {
            get
            {
                // The sync runs on every read, not once. If the host has no current context, the
                // values copied last time are returned unchanged.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        private static void SyncContextData(IContext context)
        {
            if (context == null)
            {
                return;
            }
            // Only the properties listed here are copied. ContextType is not among them, so it
            // keeps whatever value this object already holds.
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
