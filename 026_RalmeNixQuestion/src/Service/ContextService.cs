/*
 * Exposes one shared context object for the question module and refreshes it from the launcher's
 * current context on every read. Each access to AddInDataCtx copies fields from the launcher
 * context into the same static QuestionContext, so callers always get the same reference holding
 * the latest values.
 */
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon;

namespace RalmeNix.Question.Service
{
    internal class ContextService
    {
        /// <summary>
        /// Created once and reused, so a reference a caller keeps sees later refreshes too.
        /// </summary>
        private static readonly IContext _addInDataCtx = new QuestionContext();

        /// <summary>
        /// 上下文信息对象
        /// </summary>
        public static IContext AddInDataCtx
        {
            get
            {
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        private static void SyncContextData(IContext context)
        {
            // With no current launcher context, the values copied on an earlier read are kept
            // rather than cleared.
            if (context == null) return;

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
