/*
 * Gives the lesson code one IContext object to read from. Each time AddInDataCtx is read, the
 * current context is fetched from the launch factory and its values are copied into the single
 * static LessonCenterContext, which is then returned. Callers therefore always get the same
 * object, refreshed at every read. LessonCenterContext is a plain property holder that implements
 * the interface for this copy.
 */
using AddinService.Enum;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;
using MelroRex.LaunchUtils;
using System.Collections.Generic;

namespace RalmeNix.Lesson.Service
{
    /// <summary>
    /// 本类提供和AddInDataCtx相同的功能，方便与文科插件的代码，对公共类AddInDataCtx的使用进行隔离
    /// 同时，该类与IContext共享字段，保证数据的同步
    /// </summary>
    internal class ContextService
    {
        //为了保证本工程中的代码不发生改变，使用IContext中的数据模型，只在类型上进行适配
        private static readonly IContext _addInDataCtx = new LessonCenterContext();

        /// <summary>
        /// Every read of this property does the lookup and the copy before returning, so a value
        /// read earlier through a saved reference can go stale until the property is read again.
        /// </summary>
        public static IContext AddInDataCtx
        {
            get
            {
                // The context is looked up again on each read rather than cached, so a context
                // switch in the launcher shows up on the next access.
                IContext context = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext;
                // The copy happens before the return, so the static object holds the current
                // values at the moment it is handed out.
                SyncContextData(context);
                return _addInDataCtx;
            }
        }

        /// <summary>
        /// A null current context leaves the static object untouched. In that case callers see the
        /// last copied values, or property defaults if no copy has happened yet.
        /// </summary>
        private static void SyncContextData(IContext context)
        {
            if (context == null)
                return;

            // Fifteen values are copied one by one, and ContextType is not among them. A property
            // added to IContext stays at its default here unless a line is added.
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
    /// 为了进行兼容，对数据模型IContext进行了简单实现
    /// </summary>
    internal class LessonCenterContext : IContext
    {
        public bool IsLicenseExpired
        {
            get;
            set;
        }

        /// <summary>
        /// SyncContextData never assigns this property, so it keeps its default value on the shared
        /// instance.
        /// </summary>
        public ContextType ContextType
        {
            get;
            set;
        }

        public string LoginID
        {
            get;
            set;
        }

        public RunType RunType
        {
            get;
            set;
        }

        public TeachModel TeachModel
        {
            get;
            set;
        }

        public SystemModels SystemModel
        {
            get;
            set;
        }

        public ProxyInfo Proxy
        {
            get;
            set;
        }

        public LoginResp CurrentLoginUser
        {
            get;
            set;
        }

        public PrepareLogInfo CurrentCourseware
        {
            get;
            set;
        }

        public LessonPackageInfo CurrentLessonPackage
        {
            get;
            set;
        }

        public GetUserInfoResp UserTeachingInfo
        {
            get;
            set;
        }

        public List<UserInitInfo> UserTeachingInfos
        {
            get;
            set;
        }

        public SystemConfigModel SystemConfig
        {
            get;
            set;
        }

        public ObjVNC VncInfo
        {
            get;
            set;
        }

        public AddinService.Enum.ResourcePlayer.ResourceEnvironment Environment
        {
            get;
            set;
        }

        public bool IsAnweModel
        {
            get;
            set;
        }
    }
}
