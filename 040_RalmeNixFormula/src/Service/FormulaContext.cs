using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using RalmeNix.JsonModel.Other.PrepareLogin;
using System;
using System.Collections.Generic;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;

namespace RalmeNix.Formula.Service
{
    /// <summary>
    /// Plain property bag behind ContextService; it holds no logic and is filled only through
    /// assignment.
    /// </summary>
    internal class FormulaContext : IContext
    {
        public bool IsLicenseExpired { get; set; }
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
        public bool IsAnweModel { get; set; }
    }
}
