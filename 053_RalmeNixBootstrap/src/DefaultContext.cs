/*
 * Holds the session state the default context shares: who is logged in, which run, teaching and
 * system modes are active, the current courseware and lesson package, and settings such as proxy,
 * system configuration and VNC details. Every member except the context type is a plain
 * auto-property with no checks. Values stay null or default until other code assigns them, and
 * they can be overwritten at any time.
 */
using System.Collections.Generic;
using AddinService.Enum;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;

namespace RalmeNix.Bootstrap
{
    /// <summary>
    /// 默认上下文
    /// </summary>
    public class DefaultContext : IContext
    {
        /// <summary>
        /// 上下文类型
        /// </summary>
        public ContextType ContextType
        {
            // Always reports Default; the context type of this class cannot change.
            get { return ContextType.Default; }
            // Any assigned value is discarded, so reading the property after a set still yields
            // Default.
            set { }
        }

        /// <summary>
        /// 登录ID
        /// </summary>
        public string LoginID { get; set; }

        /// <summary>
        /// 运行模式
        /// </summary>
        public RunType RunType { get; set; }

        /// <summary>
        /// 授课模式（远程、本地）
        /// </summary>
        public TeachModel TeachModel { get; set; }

        /// <summary>
        /// 系统模式(课件模式、教案模式)
        /// </summary>
        public SystemModels SystemModel { get; set; }

        /// <summary>
        /// 代理
        /// </summary>
        public ProxyInfo Proxy { get; set; }

        /// <summary>
        /// 授课用户登录信息
        /// </summary>
        public LoginResp CurrentLoginUser { get; set; }

        /// <summary>
        /// 授课课件信息
        /// </summary>
        public PrepareLogInfo CurrentCourseware { get; set; }

        /// <summary>
        /// 授课教案
        /// </summary>
        public LessonPackageInfo CurrentLessonPackage { get; set; }

        /// <summary>
        /// 用户教学信息
        /// </summary>
        public GetUserInfoResp UserTeachingInfo
        {
            // Null until assigned; nothing here loads or validates it.
            get; set;
        }

        /// <summary>
        /// 所有用户教学信息
        /// </summary>
        public List<UserInitInfo> UserTeachingInfos
        {
            // Null rather than empty until assigned, so readers must check it before enumerating.
            get; set;
        }

        /// <summary>
        /// 系统配置
        /// </summary>
        public SystemConfigModel SystemConfig { get; set; }


        /// <summary>
        /// vnc信息
        /// </summary>
        public ObjVNC VncInfo { get; set; }


        /// <summary>
        /// 小班课堂环境(非保存、保存、回看、研课等)
        /// </summary>
        public AddinService.Enum.ResourcePlayer.ResourceEnvironment Environment { get; set; }

        /// <summary>
        /// Plain flag that is false until set; nothing in this class reads or changes it.
        /// </summary>
        public bool IsAnweModel { get; set; }

        /// <summary>
        /// Defaults to false; this class only stores the value and never checks it.
        /// </summary>
        public bool IsLicenseExpired { get; set; }
    }
}
