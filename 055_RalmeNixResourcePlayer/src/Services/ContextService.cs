/*
 * Keeps one static plugin context object and refreshes it from the host's current context each
 * time AddInDataCtx is read. The getter asks BusinessLaunchCommonFactory's context manager for the
 * current context and copies a fixed set of fields onto the static ResourcePlayerContext. It then
 * returns that same instance, so every caller shares one object whose values reflect the most
 * recent read.
 */
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon;

namespace RalmeNix.ResourcePlayer.Services
{
    /// <summary>
    /// 基于上下文的服务
    /// </summary>
    internal class ContextService
    {
        /// <summary>
        /// 插件上下文对象
        /// </summary>
        private static readonly IContext _addInDataCtx = new ResourcePlayerContext();

        /// <summary>
        /// 引用基础模块的上下文对象
        /// </summary>
        public static IContext AddInDataCtx
        {
            get
            {
                // GetCurrentContext is read as a property here, so every access to AddInDataCtx
                // repeats the full copy. An expression that reads AddInDataCtx three times syncs
                // three times.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        /// <summary>
        /// 同步上下文数据
        /// </summary>
        /// <param name="context"></param>
        private static void SyncContextData(IContext context)
        {
            // With no current host context, nothing is copied and callers get the values from the
            // last successful sync, or the defaults before any sync.
            if (context == null) return;
            // ContextType is not in this list, so the sync never changes it on the shared
            // instance.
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
