/*
 * Exposes one shared IContext for the task player and refreshes it from the launcher's current
 * context every time AddInDataCtx is read, by copying properties one by one onto the same
 * TeachTaskPlayerContext object.
 */
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;

namespace RalmeNix.TeachTaskPlayer.Service
{
    class ContextService
    {
        private readonly static IContext _addInDataCtx = new TeachTaskPlayerContext();
        public static IContext AddInDataCtx
        {
            get
            {
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        /// <summary>
        /// A null current context leaves the previous values in place; ContextType is not among the
        /// copied properties.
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

        /// <summary>
        /// Separate from AddInDataCtx.CurrentLessonPackage, which the sync overwrites with the
        /// launcher's value; assigning here does not change that one.
        /// </summary>
        public static LessonPackageInfo CurrentLessonPackage { get; set; }
    }
}
