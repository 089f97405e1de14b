/*
 * Holds the host context values for the import add-in as plain settable properties that implement
 * IContext. ContextService keeps a single instance and overwrites its properties from the host
 * context on each access. ContextType is the one property it never sets, so that property stays at
 * its default.
 */
using AddinService.Enum;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using System.Collections.Generic;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;

namespace RalmeNix.QuestionImport.Service
{
    /// <summary>
    /// Carries no logic; every value it holds comes from ContextService copying the host context.
    /// </summary>
    class QuestionImportContext : IContext
    {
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
        public AddinService.Enum.ResourcePlayer.ResourceEnvironment Environment { get; set; }
        //判断是否anwer模式
        public bool IsAnweModel { get; set; }
        /// <summary>
        /// Copied from the host context, together with IsAnweModel, on every refresh.
        /// </summary>
        public bool IsLicenseExpired { get; set; }
    }
}
