using AddinService.Interface.Context;
using RalmeNix.BusinessCommon;

namespace RalmeNix.Topic.Service
{
    /// <summary>
    /// The add-in's own context (environment, teach model, login user, system config read by the
    /// topic views), copied from the host's current context each time it is read.
    /// </summary>
    internal class ContextService
    {
        private static readonly IContext _addInDataCtx = new TopicContext();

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
            // With no current context, the last copied values are kept.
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
