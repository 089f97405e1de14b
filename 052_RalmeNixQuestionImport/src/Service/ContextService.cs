/*
 * Exposes one shared QuestionImportContext that is refreshed from the host's current context on
 * every read of AddInDataCtx. The getter asks BusinessLaunchCommonFactory's context manager for
 * the current context, copies its fields into the static instance, and then returns that instance,
 * so callers see the latest host values.
 */
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon;

namespace RalmeNix.QuestionImport.Service
{
    class ContextService
    {

        private static readonly IContext _addInDataCtx = new QuestionImportContext();

        public static IContext AddInDataCtx
        {
            get
            {
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        /// <summary>
        /// ContextType is not among the copied fields, so it keeps whatever value the shared
        /// instance already holds.
        /// </summary>
        private static void SyncContextData(IContext context)
        {
            // With no current context, the values copied on an earlier read stay in place.
            if (null == context)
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
