/*
 * Exposes one shared IContext for the resource module that is refreshed from the launcher's
 * current context every time it is read. Each read of AddInDataCtx copies fourteen properties from
 * the current context onto a single static ResourceNormalContext and returns that same instance.
 * Every caller therefore shares one object and sees values as of the latest read.
 * ResourceNormalContext is a plain settable property bag implementing IContext.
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
using MelroRex.LaunchUtils;
using System.Collections.Generic;
using RalmeNix.BusinessCommon;

namespace RalmeNix.Resource.Service
{
    /// <summary>
    /// Holds no instance state; all data lives in the static _addInDataCtx.
    /// </summary>
    internal class ContextService
    {
        /// <summary>
        /// 文件外置
        /// </summary>
        public static IContext AddInDataCtx
        {
            get
            {
                // The sync runs on every get, so a caller holding the returned reference sees its
                // values change after any later read by anyone.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }
        #region Private 上下文同步

        /// <summary>
        /// 上下文同步
        /// </summary>
        /// <param name="context"></param>
        private static void SyncContextData(IContext context)
        {
            // With no current context the previous copy is left as it is. The getter then returns
            // the last synced values, or defaults if no sync has yet succeeded.
            if (context == null) return;
            _addInDataCtx.RunType = context.RunType;
            _addInDataCtx.SystemModel = context.SystemModel;
            _addInDataCtx.TeachModel = context.TeachModel;
            _addInDataCtx.LoginID = context.LoginID;
            _addInDataCtx.CurrentLoginUser = context.CurrentLoginUser;
            _addInDataCtx.UserTeachingInfo = context.UserTeachingInfo;
            // UserTeachingInfos is assigned, not cloned, so the shared instance and the current
            // context hold the same list.
            _addInDataCtx.UserTeachingInfos = context.UserTeachingInfos;
            _addInDataCtx.CurrentLessonPackage = context.CurrentLessonPackage;
            _addInDataCtx.Proxy = context.Proxy;
            _addInDataCtx.SystemConfig = context.SystemConfig;
            _addInDataCtx.VncInfo = context.VncInfo;
            _addInDataCtx.Environment = context.Environment;
            _addInDataCtx.IsAnweModel = context.IsAnweModel;
            // ContextType and CurrentCourseware are not part of this copy, and nothing in this
            // file sets them on the shared instance.
            _addInDataCtx.IsLicenseExpired = context.IsLicenseExpired;
        }
        #endregion Private 上下文同步

        /// <summary>
        /// Created once during type initialization, before the getter's first sync. Readonly fixes
        /// the reference, while its properties change on every sync.
        /// </summary>
        private static readonly IContext _addInDataCtx = new ResourceNormalContext();
    }


    /// <summary>
    /// 文件外置
    /// </summary>
    internal class ResourceNormalContext : IContext
    {
        /// <summary>
        /// Filled by SyncContextData along with the other copied properties.
        /// </summary>
        public bool IsLicenseExpired { get; set; }


        /// <summary>
        /// 上下文类型进行
        /// </summary>
        public ContextType ContextType { get; set; }


        /// <summary>
        /// 账号登录Id
        /// </summary>
        public string LoginID { get; set; }


        /// <summary>
        /// 运行环境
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
        /// 代理配置
        /// </summary>
        public ProxyInfo Proxy { get; set; }


        /// <summary>
        /// 登录的用户信息
        /// </summary>
        public LoginResp CurrentLoginUser { get; set; }


        /// <summary>
        /// 当前课件信息
        /// </summary>
        public PrepareLogInfo CurrentCourseware { get; set; }


        /// <summary>
        /// 当前选中的课包信息
        /// </summary>
        public LessonPackageInfo CurrentLessonPackage { get; set; }


        /// <summary>
        /// 用户班级与课程信息
        /// </summary>
        public GetUserInfoResp UserTeachingInfo { get; set; }


        /// <summary>
        /// 用户班级与课程信息
        /// </summary>
        public List<UserInitInfo> UserTeachingInfos { get; set; }


        /// <summary>
        /// 系统设置
        /// </summary>
        public SystemConfigModel SystemConfig { get; set; }


        /// <summary>
        /// VNC信息
        /// </summary>
        public ObjVNC VncInfo { get; set; }


        /// <summary>
        /// 文件外置运行的环境
        /// </summary>
        public ResourceEnvironment Environment { get; set; }


        /// <summary>
        /// 是否为学案转换模式
        /// </summary>
        public bool IsAnweModel { get; set; }
    }
}
