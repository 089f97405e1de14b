using AddinService.Interface.Context;
using AddinService.Utils;
using RalmeNix.BusinessCommon;

namespace RalmeNix.Formula.Service
{
    /// <summary>
    /// Keeps this plug-in's own context object in step with the host's current context.
    /// </summary>
    internal class ContextService
    {
        private static readonly IContext _addInDataCtx = new FormulaContext();

        /// <summary>
        /// Every read re-copies the host's current context first, so callers see fresh values while
        /// holding one shared instance.
        /// </summary>
        public static IContext AddInDataCtx
        {
            get
            {
                SyncContextData(RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        /// <summary>
        /// With a null host context the previous values stay, so after the first sync the fields
        /// can hold stale data instead of being cleared.
        /// </summary>
        private static void SyncContextData(IContext context)
        {
            if (context == null)
            {
                return;
            }

            // Only the assignments listed here are copied; ContextType is not among them and keeps
            // whatever value it had.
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
