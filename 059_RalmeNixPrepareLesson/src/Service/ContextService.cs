/*
 * Keeps one shared PrepareLessonContext for the module and refreshes it from the host's current
 * context each time AddInDataCtx is read. Callers always receive the same object with freshly
 * assigned fields. When the host has no current context, the shared object keeps its last values.
 */
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon;

namespace RalmeNix.PrepareLesson.Service
{
    /// <summary>
    /// Context服务
    /// </summary>
    internal class ContextService
    {
        /// <summary>
        /// 定义变量
        /// </summary>
        private static readonly IContext _addInDataCtx = new PrepareLessonContext();

        /// <summary>
        /// 获取
        /// </summary>
        public static IContext AddInDataCtx
        {
            get
            {
                // Syncing happens before the return on every read, so an object a caller already
                // holds can change whenever anyone reads the property again.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        /// <summary>
        /// 同步上下文数据
        /// </summary>
        /// <param name="context">上下文数据</param>
        private static void SyncContextData(IContext context)
        {
            if (context == null)
            {
                return;
            }
            // ContextType is not among the assigned fields, so it keeps whatever value it already
            // had.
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
