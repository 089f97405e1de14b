/*
 * Keeps two process-wide CoursewareContext copies: one for the teach-center environment and one
 * for every other environment. Each read of AddInDataCtx fetches the context manager's current
 * context, copies its fields into the matching copy through SyncContextData, and returns that
 * copy. When the current context is null, nothing is copied and the non-teach copy is returned as
 * it stands. CoursewareContext is a plain settable property bag implementing IContext.
 */
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.System.getVncInfo;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using System;
using System.Collections.Generic;

namespace RalmeNix.Courseware.Service
{
    /// <summary>
    /// 上下文服务
    /// </summary>
    internal class ContextService
    {
        /// <summary>
        /// 插件上下文
        /// </summary>
        private static readonly IContext _addInDataCtx = new CoursewareContext();

        /// <summary>
        /// 授课上下文
        /// </summary>
        private static readonly IContext _teachDataCtx = new CoursewareContext();

        /// <summary>
        /// 上下文
        /// </summary>
        public static IContext AddInDataCtx
        {
            // Every read triggers a sync, so the returned copy reflects the latest current context
            // at the moment of the call.
            get
            {
                // The current context comes from the shared launch factory's context manager and
                // may be null. SyncContextData and the check below both handle that case.
                IContext context = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext;
                SyncContextData(context);
                //根据当前环境，返回相应环境的上下文信息
                if (context != null && context.Environment == ResourceEnvironment.TeachCenter)
                {
                    // Teach-center callers get _teachDataCtx. SyncContextData never writes its
                    // CurrentLessonPackage, nor its IsAnweModel and IsLicenseExpired.
                    return _teachDataCtx;
                }
                return _addInDataCtx;
            }
        }

        /// <summary>
        /// Null input is ignored. A teach-center context fills _teachDataCtx, except
        /// CurrentLessonPackage, which goes into _addInDataCtx. Any other environment fills
        /// _addInDataCtx, including the two flags the teach copy never receives. Adding a field to
        /// IContext means adding it to the branches here.
        /// </summary>
        public static void SyncContextData(IContext context)
        {
            if (context == null) return;

            if (context.Environment == ResourceEnvironment.TeachCenter)
            {
                _teachDataCtx.ContextType = context.ContextType;
                _teachDataCtx.RunType = context.RunType;
                _teachDataCtx.SystemModel = context.SystemModel;
                _teachDataCtx.TeachModel = context.TeachModel;
                _teachDataCtx.LoginID = context.LoginID;
                _teachDataCtx.CurrentLoginUser = context.CurrentLoginUser;
                _teachDataCtx.UserTeachingInfo = context.UserTeachingInfo;
                _teachDataCtx.UserTeachingInfos = context.UserTeachingInfos;
                _teachDataCtx.CurrentCourseware = context.CurrentCourseware;
                //备课资源信息以AddInContext为准
                _addInDataCtx.CurrentLessonPackage = context.CurrentLessonPackage;
                _teachDataCtx.Proxy = context.Proxy;
                _teachDataCtx.SystemConfig = context.SystemConfig;
                _teachDataCtx.VncInfo = context.VncInfo;
                // Environment is copied too, so after the first sync the teach copy itself reports
                // TeachCenter.
                _teachDataCtx.Environment = context.Environment;
            }
            else
            {
                _addInDataCtx.ContextType = context.ContextType;
                _addInDataCtx.RunType = context.RunType;
                _addInDataCtx.SystemModel = context.SystemModel;
                _addInDataCtx.TeachModel = context.TeachModel;
                _addInDataCtx.LoginID = context.LoginID;
                _addInDataCtx.CurrentLoginUser = context.CurrentLoginUser;
                _addInDataCtx.UserTeachingInfo = context.UserTeachingInfo;
                _addInDataCtx.UserTeachingInfos = context.UserTeachingInfos;
                _addInDataCtx.CurrentCourseware = context.CurrentCourseware;
                _addInDataCtx.CurrentLessonPackage = context.CurrentLessonPackage;
                _addInDataCtx.Proxy = context.Proxy;
                _addInDataCtx.SystemConfig = context.SystemConfig;
                _addInDataCtx.VncInfo = context.VncInfo;
                _addInDataCtx.Environment = context.Environment;
                _addInDataCtx.IsAnweModel = context.IsAnweModel;
                _addInDataCtx.IsLicenseExpired = context.IsLicenseExpired;
            }
        }
    }

    /// <summary>
    /// 课件上下文
    /// </summary>
    internal class CoursewareContext : IContext
    {
        /// <summary>
        /// 上下文类型
        ///     区分当前上下文，是在教学面板，还是备课面板
        /// </summary>
        public AddinService.Enum.ContextType ContextType { get; set; }

        /// <summary>
        /// 登陆信息
        /// </summary>
        public string LoginID { get; set; }

        /// <summary>
        /// 课件编辑模式
        /// </summary>
        public AddinService.Enum.RunType RunType { get; set; }

        /// <summary>
        /// 教学模式
        /// </summary>
        public AddinService.Enum.TeachModel TeachModel { get; set; }

        /// <summary>
        /// 系统模式
        /// </summary>
        public AddinService.Enum.SystemModels SystemModel { get; set; }

        /// <summary>
        /// 代理信息
        /// </summary>
        public ProxyInfo Proxy { get; set; }

        /// <summary>
        /// 登陆用户信息
        /// </summary>
        public LoginResp CurrentLoginUser { get; set; }

        /// <summary>
        /// 课件信息
        /// </summary>
        public PrepareLogInfo CurrentCourseware { get; set; }

        /// <summary>
        /// 备课包信息
        /// </summary>
        public LessonPackageInfo CurrentLessonPackage { get; set; }

        /// <summary>
        /// 课本信息
        /// </summary>
        public GetUserInfoResp UserTeachingInfo { get; set; }

        /// <summary>
        /// 课本信息【多个】
        /// </summary>
        public List<UserInitInfo> UserTeachingInfos { get; set; }

        /// <summary>
        /// 系统配置信息
        /// </summary>
        public SystemConfigModel SystemConfig { get; set; }

        /// <summary>
        /// VNC相关配置信息
        /// </summary>
        public ObjVNC VncInfo { get; set; }

        /// <summary>
        /// 资源播放请求来源类型
        /// </summary>
        public ResourceEnvironment Environment { get; set; }

        /// <summary>
        /// ANWE（液晶教鞭）模式
        /// </summary>
        public bool IsAnweModel { get; set; }

        /// <summary>
        /// 授权过期
        /// </summary>
        public bool IsLicenseExpired { get; set; }
    }
}
