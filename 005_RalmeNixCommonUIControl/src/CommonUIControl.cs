/*
 * Holds this module's copy of the host context as plain auto-properties with no logic.
 * ContextService keeps one shared instance of this class and overwrites its fields from the host's
 * current context every time that context is read.
 */
using System;
using System.Collections.Generic;
using AddinService.Interface.Context;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using RalmeNix.JsonModel.System.getVncInfo;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;


namespace RalmeNix.CommonUIControl
{
    /// <summary>
    /// Internal and behaviour-free. Every setter is public so that SyncContextData can copy each
    /// field in.
    /// </summary>
    class CommonUIControlContext : IContext
    {
        /// <summary>
        /// SyncContextData copies every property except this one, so on the shared instance it
        /// keeps whatever value it was last given elsewhere.
        /// </summary>
        public AddinService.Enum.ContextType ContextType { get; set; }

        public string LoginID { get; set; }

        public RunType RunType { get; set; }

        public TeachModel TeachModel { get; set; }

        public SystemModels SystemModel { get; set; }

        public ProxyInfo Proxy { get; set; }

        public LoginResp CurrentLoginUser { get; set; }

        public LessonPackageInfo CurrentLessonPackage { get; set; }

        public PrepareLogInfo CurrentCourseware { get; set; }

        public GetUserInfoResp UserTeachingInfo { get; set; }

        public List<UserInitInfo> UserTeachingInfos { get; set; }

        public SystemConfigModel SystemConfig { get; set; }

        public ObjVNC VncInfo { get; set; }

        public ResourceEnvironment Environment { get; set; }

        /// <summary>
        /// Copied from the host context like the other fields. The name is used as it stands.
        /// </summary>
        public bool IsAnweModel { get; set; }

        public bool IsLicenseExpired
        {
            get;
            set;
        }
    }
}
