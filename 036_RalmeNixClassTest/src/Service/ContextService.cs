/*
 * Keeps one ClassTestContext for this module and refreshes it from the application's current
 * context on every read of AddInDataCtx. Callers therefore always get the same object with
 * up-to-date shared fields. The three Cache*Id properties are never touched by the sync, so they
 * survive across reads until something clears them. If the current context is null, the previously
 * synced values stay in place.
 */
using AddinService.Enum;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using AddinService.Model.SystemConfig;
using RalmeNix.JsonModel.Other.PrepareLogin;
using AddinService.Model;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using System.Collections.Generic;
using RalmeNix.JsonModel.System.getVncInfo;
using AddinService.Interface.Context;

namespace RalmeNix.ClassTest.Service
{
    class ContextService
    {
        private static readonly ClassTestContext _addInDataCtx = new ClassTestContext();
        public static ClassTestContext AddInDataCtx
        {
            get
            {
                // The sync runs on every property access, so code reading AddInDataCtx several
                // times repeats the full copy each time.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }

        private static void SyncContextData(IContext context)
        {
            // With no current context, nothing is overwritten and callers see whatever was last
            // synced.
            if (context == null)
            {
                return;
            }
            // ContextType is not copied, so it keeps whatever was set on this instance, initially
            // its default value.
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
    /// Implements IContext with plain auto-properties. Most values are overwritten by
    /// ContextService on each access; only the module-owned cache ids are written by this module
    /// alone.
    /// </summary>
    class ClassTestContext : IContext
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
        public ResourceEnvironment Environment { get; set; }
        public bool IsAnweModel { get; set; }

        /// <summary>
        /// 缓存上次的题目id、试卷id和任务id用于编辑完测试之后学生回到我的题库里面查看测试试题和生成统计
        /// 20180130
        /// </summary>
        public string CacheQuestionId { get; set; }
        /// <summary>
        /// Cleared together with CacheQuestionId and CacheTaskId when the class finishes.
        /// </summary>
        public string CachePaperId { get; set; }
        public string CacheTaskId { get; set; }
    }
}
