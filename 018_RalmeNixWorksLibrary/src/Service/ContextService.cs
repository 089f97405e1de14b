/*
 * Keeps one shared context object for the works library. Each read of AddInDataCtx copies the
 * application's current context fields into it before returning it. Callers therefore always get
 * the same instance, refreshed at the moment they read it.
 */
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon;

namespace RalmeNix.WorksLibrary.Service
{
    /// <summary>
    /// 上下文服务
    /// 访问上下文的唯一入口
    /// </summary>
    class ContextService
    {
        /// <summary>
        /// 附加组件上下文
        /// </summary>
        static readonly IContext _addInDataCtx = new WorksContext();

        /// <summary>
        /// 获取附加组件应用上下文
        /// </summary>
        public static IContext AddInDataCtx
        {
            get
            {
                // The sync runs on every read, not once at creation, so values set elsewhere after
                // startup show up here the next time the property is read.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        static void SyncContextData(IContext context)
        {
            // With no current context the copy is skipped, and the instance keeps the values from
            // the last sync, or its defaults if none has happened yet.
            if (context == null) return;
            // ContextType is not among the copied members, so it keeps its own value.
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
