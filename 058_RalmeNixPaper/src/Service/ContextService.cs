/*
 * Keeps one shared context object for this add-in and refreshes it from the host's current context
 * every time it is read. The AddInDataCtx getter first asks the launch factory's context manager
 * for its current context, then copies that context's values onto the private PaperContext
 * instance before returning it. No explicit setup call is needed, because each read brings in the
 * host's latest values first.
 */
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;
using System;

namespace RalmeNix.Paper.Service
{
    /// <summary>
    /// 网络上下文服务类
    /// </summary>
    class ContextService
    {
        /// <summary>
        /// Created once per process, so every caller of AddInDataCtx gets the same PaperContext
        /// instance.
        /// </summary>
        private static readonly IContext _addInDataCtx = new PaperContext();
        public static IContext AddInDataCtx
        {
            get
            {
                // The sync runs on every read, so values written to the returned object directly
                // are overwritten by the host's values the next time it is read.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        private static void SyncContextData(IContext context)
        {
            // With no current host context, the copy is skipped and the values from the last
            // successful sync stay in place.
            if (context == null)
            {
                return;
            }
            // Fifteen properties are copied one by one; ContextType is not among them, so it keeps
            // whatever value the PaperContext already holds.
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
