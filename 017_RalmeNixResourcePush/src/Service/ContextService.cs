/*
 * Keeps one plug-in-local context object and refreshes it from the host's current context each
 * time it is read. AddInDataCtx fetches the current context from the context manager, copies its
 * fields into the shared ResourcePushContext and returns that same instance. Callers therefore
 * hold a reference whose contents change on later reads. ResourcePushContext is a plain property
 * bag implementing IContext.
 */
using System;
using System.Collections.Generic;
using AddinService.Enum;
using RalmeNix.BusinessCommon;
using AddinService.Interface.Context;

namespace RalmeNix.ResourcePush.Service
{
    /// <summary>
    /// 上下文服务
    /// </summary>
    internal class ContextService
    {
        /// <summary>
        /// Created once and never replaced, so AddInDataCtx never returns null.
        /// </summary>
        static readonly IContext _addInDataCtx = new ResourcePushContext();

        public static IContext AddInDataCtx
        {
            get
            {
                // The sync runs on every read, so code that reads AddInDataCtx several times in a
                // row repeats the copy each time.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        private static void SyncContextData(IContext context)
        {
            // With no current context the previous values are kept, or the defaults if no sync has
            // happened yet.
            if (context == null)
                return;

            // Only the fields below are copied; ContextType keeps its default because no line
            // assigns it.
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

    /// <summary>
    /// 推送资源插件上下文模型
    /// </summary>
    internal class ResourcePushContext : IContext
    {
        public bool IsLicenseExpired { get; set; }
        public ContextType ContextType { get; set; }
        public string LoginID { get; set; }
        public RunType RunType { get; set; }
        public TeachModel TeachModel { get; set; }
        public SystemModels SystemModel { get; set; }
        public AddinService.Model.ProxyInfo Proxy { get; set; }
        public JsonModel.Other.PrepareLogin.LoginResp CurrentLoginUser { get; set; }
        public JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo CurrentCourseware { get; set; }
        public JsonModel.LessonPackage.GetLessonPackageList.LessonPackageInfo CurrentLessonPackage { get; set; }
        public JsonModel.Question.Public.GetUserInitInfo.GetUserInfoResp UserTeachingInfo { get; set; }
        public List<JsonModel.Question.Public.GetUserInitInfo.UserInitInfo> UserTeachingInfos { get; set; }
        public AddinService.Model.SystemConfig.SystemConfigModel SystemConfig { get; set; }
        public JsonModel.System.getVncInfo.ObjVNC VncInfo { get; set; }
        public AddinService.Enum.ResourcePlayer.ResourceEnvironment Environment { get; set; }
        public bool IsAnweModel { get; set; }
    }

}
