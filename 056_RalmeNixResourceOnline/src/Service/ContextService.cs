/*
 * Keeps one process-wide IContext instance for this module and refreshes it from the host's
 * current context on every read of AddInDataCtx. Callers always get the same object, but its field
 * values can change between reads. If the host returns no context, the earlier values stay in
 * place.
 */
using RalmeNix.BusinessCommon;
using AddinService.Enum;
using AddinService.Interface.Context;
using RalmeNix.ResourceOnline.ViewModel;
using System;
using System.Collections.Generic;

namespace RalmeNix.ResourceOnline.Service
{
    /// <summary>
    /// 上下文数据服务。
    /// </summary>
    class ContextService
    {
        /// <summary>
        /// 获取上下文数据。
        /// </summary>
        public static IContext AddInDataCtx
        {
            get
            {
                // The sync runs on every property read, so code that reads AddInDataCtx twice in
                // one expression triggers two full copies.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        /// <summary>
        /// Static and readonly, so the reference never changes; only its properties are
        /// overwritten.
        /// </summary>
        static readonly IContext _addInDataCtx = new ResOnlineContext();

        static void SyncContextData(IContext context)
        {
            // With a null context, the earlier copied values are kept, and an unset instance keeps
            // its defaults.
            if (context == null)
                return;

            // These are shallow assignments: reference-typed members such as CurrentLoginUser
            // point at the host's objects rather than copies. ContextType is not assigned here.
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

    /// <summary>
    /// A plain property bag that exists only to receive the values copied by SyncContextData.
    /// </summary>
    class ResOnlineContext : IContext
    {
        public bool IsLicenseExpired { get; set; }

        public JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo CurrentCourseware { get; set; }

        public JsonModel.LessonPackage.GetLessonPackageList.LessonPackageInfo CurrentLessonPackage { get; set; }

        public JsonModel.Question.Public.GetUserInitInfo.GetUserInfoResp UserTeachingInfo { get; set; }

        public List<JsonModel.Question.Public.GetUserInitInfo.UserInitInfo> UserTeachingInfos { get; set; }

        public JsonModel.System.getVncInfo.ObjVNC VncInfo { get; set; }

        public ContextType ContextType { get; set; }

        public string LoginID { get; set; }

        public RunType RunType { get; set; }

        public TeachModel TeachModel { get; set; }

        public SystemModels SystemModel { get; set; }

        public AddinService.Model.ProxyInfo Proxy { get; set; }

        public JsonModel.Other.PrepareLogin.LoginResp CurrentLoginUser { get; set; }
        /// <summary>
        /// 系统配置
        /// </summary>
        public AddinService.Model.SystemConfig.SystemConfigModel SystemConfig { get; set; }

        public AddinService.Enum.ResourcePlayer.ResourceEnvironment Environment { get; set; }

        public bool IsAnweModel { get; set; }
    }
}
