/*
 * Holds the context values the exam center copies from the platform, as a plain IContext
 * implementation with auto-properties and no logic. ContextService owns the one instance and
 * overwrites most of these properties on each read of AddInDataCtx; ContextType is not among them
 * and keeps its default.
 */
using System;
using System.Collections.Generic;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Interface.Resource.Other;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;

namespace RalmeNix.ExamCenter.Service
{
    /// <summary>
    /// 调课库上下文框架属性元数据
    /// </summary>
    /// <remarks>
    /// 被调库框架使用的上下文信息实体,属性元数据必须和框架保持一致
    /// </remarks>
    internal class ExamCenterContext : IContext
    {
        /// <summary>
        /// Every property is a public get/set so that ContextService can assign it, and the set of
        /// properties must satisfy the IContext interface for the class to compile.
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
        public bool IsAnweModel { get; set; }

        public bool IsLicenseExpired { get; set; }
    }
}
