/*
 * Keeps one static TaskRecordContext and refreshes it from the host's current context every time
 * AddInDataCtx is read, then returns it. Callers therefore always get the same object, holding the
 * most recently copied values. If the host has no current context, the previous values are
 * returned unchanged.
 */
using RalmeNix.BusinessCommon;

namespace RalmeNix.TaskRecord.Service
{
    /// <summary>
    /// 提供统一上下文DataContext服务
    /// </summary>
    class ContextService
    {
        /// <summary>
        /// 统一DataContext上下文
        /// </summary>  
        private static readonly AddinService.Interface.Context.IContext _addInDataCtx = new TaskRecordContext();
        /// <summary>
        /// 统一DataContext上下文
        /// </summary>  
        public static AddinService.Interface.Context.IContext AddInDataCtx
        {
            get {           
                // Because syncing happens on every read, no separate refresh call is needed. A
                // reference kept from an earlier read is the same object, so it sees values copied
                // by later reads.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx; 
            }
        }
        /// <summary>
        /// 同步资源类型上下文数据
        /// </summary>
        /// <param name="context">资源类型的数据上下文</param>
        private static void SyncContextData(AddinService.Interface.Context.IContext context)
        {
            if (context == null) return;

            // ContextType is not among the copied members, so it keeps whatever value the local
            // instance already has.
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
