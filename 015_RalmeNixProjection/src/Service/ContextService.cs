/*
 * Keeps one shared projection context that mirrors the host's current IContext. Every read of
 * AddInDataCtx first copies the host context's fields into a single static ProjectionContext and
 * then returns that same object. ContextType and Status are not part of that copy, so they keep
 * whatever this module stored in them. As a result, the projection state held in Status survives
 * each refresh.
 */
using System.Collections.Generic;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;
using RalmeNix.Projection.Model;

namespace RalmeNix.Projection.Service
{
    internal class ContextService
    {
        #region AddinCourseWare上下文
        /// <summary>
        /// Created once per process and shared by all callers, so a reference taken earlier still
        /// sees later refreshes.
        /// </summary>
        private static readonly ProjectionContext _addInDataCtx = new ProjectionContext();

        public static ProjectionContext AddInDataCtx
        {
            // The refresh runs on every get, so reading AddInDataCtx twice in a row copies the
            // host fields twice; code that reads it in a loop pays that cost each time.
            get
            {
                //拷贝Winspire上下文数据
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);

                return _addInDataCtx;
            }
        }


        /// <summary>
        /// 拷贝Winspire上下文信息
        /// </summary>
        /// <param name="context"></param>
        private static void SyncContextData(IContext context)
        {
            // When the host has no current context, the earlier copy is left as it is rather than
            // cleared, so callers keep the last known values.
            if (context == null)
            {
                return;
            }
            // Each field is copied one by one from the host context; ContextType and Status are
            // not touched here.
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
    /// IContext implementation that serves as the copy target above; fields outside the sync are
    /// set only by code in this module.
    /// </summary>
    internal class ProjectionContext:IContext
    {
        public bool IsLicenseExpired
        {
            get;
            set;
        }

        public ProjectionContext()
        {
            // Status holds the projection user list and the single-user entry that DataService
            // reads, so creating it here means it is not null before the first sync.
            Status = new ProjectionStatus();
        }

        public ContextType ContextType
        {
            get;
            set;
        }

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

        public ResourceEnvironment Environment { get; set; }

        public bool IsAnweModel { get; set; }

        public ProjectionStatus Status { get; set; }
    }
}
