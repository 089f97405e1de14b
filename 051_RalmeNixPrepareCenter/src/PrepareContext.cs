/*
 * Holds the shared state of the prepare-center session: login identity, run and teaching modes,
 * proxy, current user, courseware, lesson package, system configuration, VNC info and flags.
 * Bootstrapper code fills it from the host context, and dialogs such as the subject picker read
 * it. It derives from a view-model base, but only SystemConfig raises a change notification.
 * Changes to any other property are not announced to bindings.
 */
using System.Collections.Generic;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.PrepareCenter
{
    public class PrepareContext : ViewModelBase, IContext
    {
        /// <summary>
        /// 上下文类型
        /// </summary>
        public ContextType ContextType
        {
            // The context type is fixed. The setter exists to satisfy the interface and ignores
            // any value.
            get { return ContextType.PrepareCenter; }
            set { }
        }

        /// <summary>
        /// 登陆ID
        /// </summary>
        public string LoginID { get; set; }

        /// <summary>
        /// 运行类型
        /// </summary>
        public AddinService.Enum.RunType RunType { get; set; }

        /// <summary>
        /// 教学模式
        /// </summary>
        public TeachModel TeachModel { get; set; }

        /// <summary>
        /// 系统模式
        /// </summary>
        public SystemModels SystemModel { get; set; }

        /// <summary>
        /// 代理服务器
        /// </summary>
        public ProxyInfo Proxy { get; set; }

        /// <summary>
        /// 当前登陆人员
        /// </summary>
        public LoginResp CurrentLoginUser { get; set; }

        /// <summary>
        /// 当前备课中的课件
        /// </summary>
        public PrepareLogInfo CurrentCourseware { get; set; }

        /// <summary>
        /// 当前用户信息
        /// </summary>
        public GetUserInfoResp UserTeachingInfo { get; set; }

        /// <summary>
        /// 当前用户信息
        /// </summary>
        public List<UserInitInfo> UserTeachingInfos { get; set; }

    

        /// <summary>
        /// 系统配置
        /// </summary>
        private SystemConfigModel _systemConfig;
        public SystemConfigModel SystemConfig
        {
            get { return _systemConfig; }
            set
            { 
                _systemConfig = value;
                // Because this notification is raised, bindings to SystemConfig update when it is
                // replaced. Changes made inside the same model object are not announced here.
                RaisePropertyChanged("SystemConfig");
            }
        }
        /// <summary>
        /// VNC实体
        /// </summary>
        public ObjVNC VncInfo { get; set; }

        /// <summary>
        /// 运行环境(备课，云智讲等)
        /// </summary>
        public ResourceEnvironment Environment { get; set; }

        /// <summary>
        /// 是否为ANWE模式
        /// </summary>
        public bool IsAnweModel { get; set; }
        /// <summary>
        /// License是否过期
        /// </summary>
        public bool IsLicenseExpired { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceID{ get; set; }


        /// <summary>
        /// The unpublished-package list starts empty rather than null. The setter can still replace
        /// it with null.
        /// </summary>
        private List<LessonPackageInfo> _unPublishedPackages=new List<LessonPackageInfo>();
        public PrepareContext()
        {
            // DefaultPpt starts unset until a caller assigns a default courseware package.
            DefaultPpt = null;
        }

        /// <summary>
        /// 默认ppt课件包
        /// </summary>
        public LessonResourceInfo DefaultPpt { get; set; }

        /// <summary>
        /// 当前打开的屏
        /// </summary>
        public string CurrentScreen { get; set; }

        /// <summary>
        /// 当前打开课件包
        /// </summary>
        public LessonPackageInfo CurrentLessonPackage { get; set; }

        /// <summary>
        /// The getter returns the live list, so callers can add or remove items directly without
        /// going through the setter.
        /// </summary>
        public List<LessonPackageInfo> UnPublishedPackages
        {
            get
            {
                return _unPublishedPackages;
            }
            set
            {
                _unPublishedPackages = value;
            }
        }
    }
}
