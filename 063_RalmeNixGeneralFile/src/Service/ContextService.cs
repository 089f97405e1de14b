/*
 * Holds one shared GeneralFileContext for the add-in. Every read of AddInDataCtx first copies
 * fields from the launcher's current context into it, then returns that same instance. ContextType
 * is the one property the copy never writes. When no current context is available, the fields
 * copied last time stay as they were.
 */
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon;
using RalmeNix.GeneralFile.Service;

namespace RalmeNix.GeneralFile.Service
{
    class ContextService
    {
       /// <summary>
       /// Single instance for the life of the process. A value that any caller sets is seen by all
       /// callers until the next sync overwrites the copied fields.
       /// </summary>
       static readonly IContext _addInDataCtx = new GeneralFileContext();
       public static IContext AddInDataCtx
        {
            get {
                // The copy runs on every property read, so each caller gets values that are
                // current at the moment of the read.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;}
        }

        private static void SyncContextData(IContext context)
        {
            // A missing current context leaves all earlier values in place rather than clearing
            // them.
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
