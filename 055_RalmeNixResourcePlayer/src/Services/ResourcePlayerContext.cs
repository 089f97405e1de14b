/*
 * Implements IContext as a plain holder of settable properties, with no logic of its own.
 * ContextService keeps one static instance of it and overwrites its fields from the host context
 * on every read, so a value here is whatever the last sync or direct assignment left. The IContext
 * members include login, run mode, teaching, courseware, lesson package, proxy, configuration, VNC
 * and environment data.
 */
using System.Collections.Generic;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;

namespace RalmeNix.ResourcePlayer.Services
{
    class ResourcePlayerContext : IContext
    {
        #region Implementation of IContext

        /// <summary>
        /// Copied from the host context by ContextService on every read of AddInDataCtx.
        /// </summary>
        public bool IsLicenseExpired { get; set; }

        /// <summary>
        /// The only member that ContextService's sync leaves untouched.
        /// </summary>
        public ContextType ContextType { get; set; }
        public string LoginID { get; set; }
        public RunType RunType { get; set; }
        public TeachModel TeachModel { get; set; }
        public SystemModels SystemModel { get; set; }
        public ProxyInfo Proxy { get; set; }
        public LoginResp CurrentLoginUser { get; set; }
        public PrepareLogInfo CurrentCourseware { get; set; }
        public LessonPackageInfo CurrentLessonPackage { get; set; }
        public GetUserInfoResp UserTeachingInfo { get; set; }
        public List<UserInitInfo> UserTeachingInfos { get; set; }
        public SystemConfigModel SystemConfig { get; set; }
        public ObjVNC VncInfo { get; set; }
        public ResourceEnvironment Environment { get; set; }

        /// <summary>
        /// 是否为ANWE模式 
        /// 标识是否为ANWE模式登录 ，后面很多地方都要判断 需要增加此参数
        /// </summary>
        public bool IsAnweModel { get; set; }

        #endregion Implementation of IContext
    }
}
