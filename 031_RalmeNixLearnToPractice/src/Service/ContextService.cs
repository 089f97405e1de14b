/*
 * Keeps one static learn-to-practice context and refreshes it from the launcher's current context
 * each time AddInDataCtx is read. Every caller gets the same instance, holding values copied at
 * the moment of that read. When the current context is null, the instance keeps whatever it held
 * before.
 */
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon;

namespace RalmeNix.LearnToPractice.Service
{
    internal class ContextService
    {
        private static readonly IContext _addInDataCtx = new LearnToPracticeContext();

        public static IContext AddInDataCtx
        {
            get
            {
                // The sync runs inside the getter, so a value read earlier and held in a variable
                // does not follow later changes until AddInDataCtx is read again.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }
        /// <summary>
        /// Copies fifteen properties one by one; ContextType is not assigned here, so the local
        /// instance keeps its own value for it.
        /// </summary>
        private static void SyncContextData(IContext context)
        {
            if (context == null)
            {
                return;
            }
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
