using System.Collections.Generic;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;
using RalmeNix.JsonModel.Other.PrepareLogin;

namespace RalmeNix.WorksLibrary.Service
{
    /// <summary>
    /// Module-local IContext with plain settable properties. ContextService fills it from the
    /// shared context on each access.
    /// </summary>
    class WorksContext:IContext
    {
        #region 左侧备课目录树相关
        /// <summary>
        /// 许可证是否过期
        /// </summary>
        public bool IsLicenseExpired { get; set; }
        /// <summary>
        /// 应用上下文类型
        /// </summary>
        public ContextType ContextType { get; set; }

        /// <summary>
        /// 当前登陆名称
        /// </summary>
        public string LoginID { get; set; }

        /// <summary>
        /// 运行环境类型
        /// </summary>
        public RunType RunType { get; set; }

        /// <summary>
        /// 授课类型
        /// </summary>
        public TeachModel TeachModel { get; set; }

        /// <summary>
        /// 系统类型
        /// </summary>
        public SystemModels SystemModel { get; set; }

        /// <summary>
        /// 代理信息
        /// </summary>
        public ProxyInfo Proxy { get; set; }

        /// <summary>
        /// 当前登陆用户
        /// </summary>
        public LoginResp CurrentLoginUser { get; set; }

        /// <summary>
        /// 当前选中的备课记录
        /// </summary>
        public PrepareLogInfo CurrentCourseware { get; set; }

        /// <summary>
        /// 1.0.0.8当前选中的课程包
        /// </summary>
        public LessonPackageInfo CurrentLessonPackage { get; set; }

        /// <summary>
        /// 课节示意图信息
        /// </summary>
        public GetUserInfoResp UserTeachingInfo { get; set; }

        /// <summary>
        /// 1.0.1.6 课节示意图信息 用户教学环境的列表
        /// </summary>
        public List<UserInitInfo> UserTeachingInfos { get; set; }

        /// <summary>
        /// 系统配置
        /// </summary>
        public SystemConfigModel SystemConfig { get; set; }

        /// <summary>
        /// VNC服务器信息
        /// </summary>
        public ObjVNC VncInfo { get; set; }

        /// <summary>
        /// 资源平台地址
        /// </summary>
        public ResourceEnvironment Environment { get; set; }


        /// <summary>
        /// 是否At模式
        /// </summary>
        public bool IsAnweModel { get; set; }

        #endregion
    }
}
