/*
 * Keeps one shared IContext for the geometry panel add-in in step with the host's current context.
 * Each read of AddInDataCtx asks the host context manager for its current context and copies that
 * context's fields onto a single static GeoPanelContext. Callers therefore always get the same
 * object, holding freshly copied values, rather than the host's own instance.
 */
using System.Collections.Generic;
using RalmeNix.BusinessCommon;
using AddinService.Interface.Context;

namespace RalmeNix.GeoPanel.Service
{
    internal class ContextService
    {
        /// <summary>
        /// Created once for the process, and every caller of AddInDataCtx shares this instance. A
        /// later sync overwrites values that another caller may still be holding a reference to.
        /// </summary>
        private static readonly IContext _addInDataCtx = new GeoPanelContext();
        public static AddinService.Interface.Context.IContext AddInDataCtx
        {
            get
            {
                // Fetched again on every read of the property, so repeated reads in one method
                // each do a sync and may see different values.
                IContext newContext = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext;
                SyncContextData(newContext);

                return _addInDataCtx;
            }
        }

        private static void SyncContextData(IContext context)
        {
            // When the host has no current context, the previously copied values are kept, so the
            // property never returns null.
            if (context == null)
            {
                return;
            }

            // Fields are assigned one by one, so a member added to IContext reaches callers only
            // if it is also assigned here.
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
    /// 上下文对象,记录登录状态等信息
    /// </summary>
    internal class GeoPanelContext : AddinService.Interface.Context.IContext
    {
        public AddinService.Enum.ContextType ContextType { get; set; }
        public string LoginID { get; set; }
        public AddinService.Enum.RunType RunType { get; set; }
        public AddinService.Enum.TeachModel TeachModel { get; set; }
        public AddinService.Enum.SystemModels SystemModel { get; set; }
        public AddinService.Model.ProxyInfo Proxy { get; set; }
        public RalmeNix.JsonModel.Other.PrepareLogin.LoginResp CurrentLoginUser { get; set; }
        public RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo CurrentCourseware { get; set; }
        public RalmeNix.JsonModel.LessonPackage.GetLessonPackageList.LessonPackageInfo CurrentLessonPackage { get; set; }
        public RalmeNix.JsonModel.Question.Public.GetUserInitInfo.GetUserInfoResp UserTeachingInfo { get; set; }
        public List<RalmeNix.JsonModel.Question.Public.GetUserInitInfo.UserInitInfo> UserTeachingInfos { get; set; }
        public AddinService.Model.SystemConfig.SystemConfigModel SystemConfig { get; set; }
        public RalmeNix.JsonModel.System.getVncInfo.ObjVNC VncInfo { get; set; }
        public AddinService.Enum.ResourcePlayer.ResourceEnvironment Environment{ get; set; }
        public bool IsAnweModel { get; set; }
        public bool IsLicenseExpired { get; set; }
    }
}
