/*
 * Holds the data context used by the resource center: the IContext members mirrored from the host
 * plus state owned by the resource center itself. ContextService keeps a single static instance,
 * and the layer and center services read and write its scene members while moving the shared panel
 * between float services. The public fields at the end set which content, file options and tabs
 * are enabled, with fixed defaults.
 */
using System.Collections.Generic;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.ResourceCenter;
using AddinService.Model.SystemConfig;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using AddinService.Enum;
using AddinService.Enum.ResourceCenter;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.System.getVncInfo;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.ResourceCenter.Service
{
    /// <summary>
    /// Internal type; only the one static instance in ContextService is shown in use, and it is
    /// returned to every caller of AddInDataCtx.
    /// </summary>
    internal class ResourceCenterContext : IContext
    {
        #region IContext 成员

        /// <summary>
        /// Copied from the host context on each read of ContextService.AddInDataCtx, like the other
        /// IContext members.
        /// </summary>
        public bool IsLicenseExpired { get; set; }


        /// <summary>
        /// 上下文的类型
        /// </summary>
        public ContextType ContextType { get; set; }

        /// <summary>
        /// 登录ID
        /// </summary>
        public string LoginID { get; set; }

        /// <summary>
        /// 场景
        /// </summary>
        public RunType RunType { get; set; }

        /// <summary>
        /// 授课模式 -- 授课、备课
        /// </summary>
        public TeachModel TeachModel { get; set; }

        /// <summary>
        /// 系统模式 -- 在线、离线
        /// </summary>
        public SystemModels SystemModel { get; set; }

        /// <summary>
        /// 代理服务器
        /// </summary>
        public ProxyInfo Proxy { get; set; }

        /// <summary>
        /// 当前登录用户的信息
        /// </summary>
        public RalmeNix.JsonModel.Other.PrepareLogin.LoginResp CurrentLoginUser { get; set; }

        /// <summary>
        /// 备课笔记
        /// </summary>
        public PrepareLogInfo CurrentCourseware { get; set; }

        /// <summary>
        /// 课程包
        /// </summary>
        public LessonPackageInfo CurrentLessonPackage { get; set; }

        /// <summary>
        /// 用户备课信息
        /// </summary>
        public GetUserInfoResp UserTeachingInfo { get; set; }

        /// <summary>
        /// Holds the list form of the user's teaching info, copied from the host next to the single
        /// UserTeachingInfo.
        /// </summary>
        public List<UserInitInfo> UserTeachingInfos { get; set; }

        /// <summary>
        /// 软件全局配置
        /// </summary>
        public SystemConfigModel SystemConfig { get; set; }

        /// <summary>
        /// 桌面共享信息
        /// </summary>
        public ObjVNC VncInfo { get; set; }

        /// <summary>
        /// PPT插件的场景
        /// </summary>
        public ResourceEnvironment Environment { get; set; }

        /// <summary>
        /// Anwe版的配置
        /// </summary>
        public bool IsAnweModel { get; set; }
        #region 资源中心

        /// <summary>
        /// Current scene. GetResourceSearchView and ChangeCurrentScene set it directly, and when a
        /// float panel closes it is restored from the service that becomes active. The scene
        /// queries and tab updates read it after each change.
        /// </summary>
        public ResourceCenterJoint ResourceCenterJoint { get; set; }
        /// <summary>
        /// Saved into the outgoing float service when a new one is added, and copied back from the
        /// next service when the active one closes, so each panel gets its own last tab back.
        /// </summary>
        public string LastUseFirstTableItem { get; set; }
        /// <summary>
        /// Set only by GetResourceSearchView, where it defaults to null when the caller passes no
        /// chapter.
        /// </summary>
        public ChapterInfo CurrentChapterInfo { get; set; }
        #endregion

        #endregion

        /// <summary>
        /// Plain public fields rather than properties, so they raise no change notifications and
        /// the host sync never overwrites them.
        /// </summary>
        public List<string> _subContentList=new List<string>();
        public bool _isAllowEncryp = false;
        public bool _isAllowZip = false;
        public bool _isAllowPic = false;
        public bool _isAllowAudio = false;

        /// <summary>
        /// The tab header starts visible, while every optional tab starts hidden and the "my
        /// resources" tab starts shown.
        /// </summary>
        public bool _showTabHeader = true;
        public bool _showMaterialTab = false;
        public bool _showQuestionLibraryTab = false;
        public bool _showMindMapTab = false;
        public bool _showGeometryDrawPanelTab = false;
        public string _selectTabItem;
        public bool _hideMyResourceTabItem = false;
    }
}
