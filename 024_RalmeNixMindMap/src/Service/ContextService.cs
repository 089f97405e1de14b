/*
 * Gives the add-in one shared context object that mirrors the host framework's current context.
 * Every read of AddInDataCtx first copies the framework context's fields onto a single static
 * MindMapContext and then returns that same instance. All callers therefore share one object whose
 * values are as of the latest read. When the framework reports no current context, the copy is
 * skipped and the values from the previous sync are returned.
 */
using System.Collections.Generic;
using AddinService.Enum;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using System;
using RalmeNix.JsonModel.System.getVncInfo;
using LessonPackageInfo = RalmeNix.JsonModel.LessonPackage.GetLessonPackageList.LessonPackageInfo;
using LoginResp = RalmeNix.JsonModel.Other.PrepareLogin.LoginResp;
using PrepareLogInfo = RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo;

namespace RalmeNix.MindMap.Service
{
    class ContextService
    {
        /// <summary>
        /// Created once per process and never replaced; only its properties change, so references
        /// handed out earlier also see later syncs.
        /// </summary>
        private static readonly IContext _addInDataCtx = new MindMapContext();
        public static IContext AddInDataCtx
        {
            get
            {
                // The getter has a side effect: it re-reads the framework's current context on
                // each access before returning.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        /// <summary>
        /// 同步框架上下文数据
        /// </summary>
        /// <param name="context"></param>
        private static void SyncContextData(IContext context)
        {
            // A null context leaves every property as it was, which on the first access means the
            // defaults of a new MindMapContext.
            if (context == null)
                return;
            // ContextType is not among the copied properties, so it keeps whatever value is set on
            // this instance directly.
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
    /// Plain settable property bag for IContext; it holds whatever SyncContextData last copied into
    /// it.
    /// </summary>
    class MindMapContext : AddinService.Interface.Context.IContext
    {
        public bool IsLicenseExpired { get; set; }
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
        public List<UserInitInfo> UserTeachingInfos { get; set; }
        public SystemConfigModel SystemConfig { get; set; }

        public ObjVNC VncInfo { get; set; }

        public AddinService.Enum.ResourcePlayer.ResourceEnvironment Environment { get; set; }

        public bool IsAnweModel { get; set; }
    }
}
