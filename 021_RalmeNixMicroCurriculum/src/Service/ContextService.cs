/*
 * Keeps one MicroCourseContext for the add-in and refreshes it from the host's current context
 * every time AddInDataCtx is read, so readers always get the same object holding the most recently
 * copied values.
 */
using RalmeNix.BusinessCommon;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using AddinService.Interface.Context;
using System;
using System.Collections.Generic;
using AddinService.Model.SystemConfig;

namespace RalmeNix.MicroCurriculum.Service
{
    /// <summary>
    /// 线上平台运行上下文服务
    /// </summary>
    internal class ContextService
    {
        #region Singleton
        /// <summary>
        /// Created once when the type is initialized and never replaced; only its properties
        /// change.
        /// </summary>
        private static readonly IContext _addInDataCtx = new MicroCourseContext();

        /// <summary>
        /// Returns the same instance every time, so a reference kept by a caller also sees later
        /// syncs.
        /// </summary>
        public static IContext AddInDataCtx
        {
            get
            {
                // The sync runs on every read of the property, not once; repeated reads in one
                // method each copy the context again.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        private static void SyncContextData(IContext context)
        {
            // When the host has no current context, the previous values are kept, not cleared.
            if (context == null)
                return;

            // Fifteen properties are copied by assignment; ContextType is not assigned here and
            // keeps its existing value.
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

        #endregion
    }

    /// <summary>
    /// Plain property bag implementing IContext, filled only through SyncContextData in the shown
    /// code.
    /// </summary>
    internal class MicroCourseContext : IContext
    {
        public ContextType ContextType { get; set; }
        public string LoginID { get; set; }
        public RunType RunType { get; set; }
        public TeachModel TeachModel { get; set; }
        public SystemModels SystemModel { get; set; }
        public AddinService.Model.ProxyInfo Proxy { get; set; }
        public LoginResp CurrentLoginUser { get; set; }
        public PrepareLogInfo CurrentCourseware { get; set; }
        public RalmeNix.JsonModel.LessonPackage.GetLessonPackageList.LessonPackageInfo CurrentLessonPackage { get; set; }
        public GetUserInfoResp UserTeachingInfo { get; set; }
        public List<UserInitInfo> UserTeachingInfos { get; set; }
        public SystemConfigModel SystemConfig { get; set; }
        public RalmeNix.JsonModel.System.getVncInfo.ObjVNC VncInfo { get; set; }
        public ResourceEnvironment Environment { get; set; }
        public bool IsAnweModel { get; set; }
        public bool IsLicenseExpired { get; set; }
    }
}
