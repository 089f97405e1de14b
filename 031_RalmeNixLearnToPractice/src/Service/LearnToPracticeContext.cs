/*
 * A property bag implementing IContext for the learn-to-practice module. Every member is an
 * auto-property with a public getter and setter and no logic of its own. ContextService keeps a
 * static instance and overwrites most of its properties from the launcher's current context on
 * each read.
 */
using System.Collections.Generic;
using AddinService.Interface.Context;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Model;
using AddinService.Model.SystemConfig;

namespace RalmeNix.LearnToPractice.Service
{
    internal class LearnToPracticeContext : IContext
    {
        public bool IsLicenseExpired { get; set; }

        /// <summary>
        /// ContextService's sync never assigns this property, so it is not refreshed from the
        /// launcher's context.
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

        /// <summary>
        /// Kept alongside the single UserTeachingInfo; both are copied from the current context as
        /// given, with no check that they agree.
        /// </summary>
        public List<UserInitInfo> UserTeachingInfos { get; set; }

        public SystemConfigModel SystemConfig { get; set; }

        public ObjVNC VncInfo { get; set; }

        /// <summary>
        /// 资源播放环境
        /// </summary>
        public ResourceEnvironment Environment { get; set; }

        /// <summary>
        /// 当前模式是否是授课白皮书模式
        /// </summary>
        public bool IsAnweModel { get; set; }
    }
}
