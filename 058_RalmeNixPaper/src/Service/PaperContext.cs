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
using System;
using System.Collections.Generic;

namespace RalmeNix.Paper.Service
{
    /// <summary>
    /// Plain property bag implementing IContext; it has no logic of its own and is filled only by
    /// ContextService.SyncContextData.
    /// </summary>
    class PaperContext : IContext
    {
        /// <summary>
        /// 上下文类型
        /// </summary>
        public ContextType ContextType { get; set; }
        /// <summary>
        /// 登陆用户ID
        /// </summary>
        public string LoginID { get; set; }
        /// <summary>
        /// 运行类型
        /// </summary>
        public RunType RunType { get; set; }
        /// <summary>
        /// 教学模式
        /// </summary>
        public TeachModel TeachModel { get; set; }
        /// <summary>
        /// 系统模式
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
        /// 当前课件
        /// </summary>
        public PrepareLogInfo CurrentCourseware { get; set; }
        /// <summary>
        /// 当前课包
        /// </summary>
        public LessonPackageInfo CurrentLessonPackage { get; set; }
        /// <summary>
        /// 教学号初始化信息
        /// </summary>
        public GetUserInfoResp UserTeachingInfo { get; set; }
        /// <summary>
        /// 所有教学号初始化信息
        /// </summary>
        public List<UserInitInfo> UserTeachingInfos { get; set; }
        /// <summary>
        /// 系统配置
        /// </summary>
        public SystemConfigModel SystemConfig { get; set; }
        /// <summary>
        /// vnc参数
        /// </summary>
        public ObjVNC VncInfo { get; set; }
        /// <summary>
        /// 资源加载器环境
        /// </summary>
        public ResourceEnvironment Environment { get; set; }
        /// <summary>
        /// Copied from the host context along with the other fields; no logic in this plug-in reads
        /// it here.
        /// </summary>
        public bool IsAnweModel { get; set; }
        /// <summary>
        /// 授权是否过期
        /// </summary>
        public bool IsLicenseExpired { get; set; }
    }
}
