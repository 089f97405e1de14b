using System;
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

namespace RalmeNix.Question.Service
{
    /// <summary>
    /// Plain holder of the context values; ContextService copies the host's values into it on each
    /// read, except ContextType, which stays as set here.
    /// </summary>
    class QuestionContext : IContext
    {
        /// <summary>
        /// 是否许可证已过期
        /// </summary>
        public bool IsLicenseExpired { get; set; }

        /// <summary>
        /// 上下文标识
        /// </summary>
        public ContextType ContextType { get; set; }

        /// <summary>
        /// 当前登录ID
        /// </summary>
        public string LoginID { get; set; }

        /// <summary>
        /// 系统运行模式
        /// </summary>
        public RunType RunType { get; set; }

        /// <summary>
        /// 教案授课模式
        /// </summary>
        public TeachModel TeachModel { get; set; }

        /// <summary>
        /// 系统模式
        /// </summary>
        public SystemModels SystemModel { get; set; }

        /// <summary>
        /// 代理设置信息
        /// </summary>
        public ProxyInfo Proxy { get; set; }

        /// <summary>
        /// 当前登录用户
        /// </summary>
        public LoginResp CurrentLoginUser { get; set; }

        /// <summary>
        /// 当前课件信息
        /// </summary>
        public PrepareLogInfo CurrentCourseware { get; set; }

        /// <summary>
        /// 当前课包信息
        /// </summary>
        public LessonPackageInfo CurrentLessonPackage { get; set; }

        /// <summary>
        /// 教学信息
        /// </summary>
        public GetUserInfoResp UserTeachingInfo { get; set; }

        /// <summary>
        /// 教学信息
        /// </summary>
        public List<UserInitInfo> UserTeachingInfos { get; set; }

        /// <summary>
        /// 菜单配置实体操作
        /// </summary>
        public SystemConfigModel SystemConfig { get; set; }

        /// <summary>
        /// VNC代理信息
        /// </summary>
        public ObjVNC VncInfo { get; set; }

        /// <summary>
        /// 运行环境
        /// </summary>
        public ResourceEnvironment Environment { get; set; }

        /// <summary>
        /// 是否虚拟执行主流程
        /// </summary>
        public bool IsAnweModel { get; set; }
    }
}
