/*
 * A plain settable property bag implementing IContext, with no logic of its own. The only shown
 * writer is ContextService, which copies the host's current context into one shared instance on
 * each read. Its values are exactly what the last sync assigned.
 */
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
using System.Collections.Generic;

namespace RalmeNix.ResourceFlow.Services
{
    /// <summary>
    /// 教学系统数据上下文
    /// </summary>
    internal class ResourceFlowContext : IContext
    {
        /// <summary>
        /// Copied from the host context on every read of ContextService.AddInDataCtx.
        /// </summary>
        public bool IsLicenseExpired { get; set; }

        /// <summary>
        /// ContextService's sync never assigns this property, so it stays at its default unless it
        /// is set directly.
        /// </summary>
        public ContextType ContextType { get; set; }

        /// <summary>
        /// 登录ID
        /// </summary>
        public string LoginID { get; set; }

        /// <summary>
        /// 系统运行方式
        /// </summary>
        public RunType RunType { get; set; }

        /// <summary>
        /// 授课模式
        /// </summary>
        public TeachModel TeachModel { get; set; }

        /// <summary>
        /// 获取系统版本（网络版、EDU版、CCE）
        /// </summary>
        public SystemModels SystemModel { get; set; }

        /// <summary>
        /// 获取代理信息信息
        /// </summary>
        public ProxyInfo Proxy { get; set; }

        /// <summary>
        /// 获取当前登录用户信息
        /// </summary>
        public LoginResp CurrentLoginUser { get; set; }

        /// <summary>
        /// 获取当前班级
        /// </summary>
        public PrepareLogInfo CurrentCourseware { get; set; }

        /// <summary>
        /// Copied from the host context together with CurrentCourseware on each sync.
        /// </summary>
        public LessonPackageInfo CurrentLessonPackage { get; set; }

        /// <summary>
        /// 获取用户授课信息
        /// </summary>
        public GetUserInfoResp UserTeachingInfo { get; set; }

        /// <summary>
        /// 获取用户信息列表
        /// </summary>
        public List<UserInitInfo> UserTeachingInfos { get; set; }

        /// <summary>
        /// 获取系统设置
        /// </summary>
        public SystemConfigModel SystemConfig { get; set; }

        /// <summary>
        /// 获取Vnc信息
        /// </summary>
        public ObjVNC VncInfo { get; set; }

        /// <summary>
        /// Environment, IsAnweModel and IsLicenseExpired are copied on each sync, like the
        /// properties above.
        /// </summary>
        public ResourceEnvironment Environment { get; set; }

        public bool IsAnweModel { get; set; }
    }
}
