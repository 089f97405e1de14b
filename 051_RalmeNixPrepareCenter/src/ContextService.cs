/*
 * Keeps one shared PrepareContext instance. Each read of AddInDataCtx copies the current context's
 * fields from the business launch context manager into that instance and then returns it. Callers
 * therefore always get the same object, with values synced at the moment they read it.
 */
using AddinService.Interface.Context;

using RalmeNix.BusinessCommon;

namespace RalmeNix.PrepareCenter
{
    internal class ContextService
    {
        /// <summary>
        /// Created once for the type and never replaced; only its properties change.
        /// </summary>
        private static readonly IContext _addInDataCtx = new PrepareContext();

        public static IContext AddInDataCtx
        {
            get
            {
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        /// <summary>
        /// A null context leaves the values from the last successful sync in place rather than
        /// clearing them.
        /// </summary>
        private static void SyncContextData(IContext context)
        {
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
