using System;
using RalmeNix.JsonModel.Attributes;
using MelroRex.LaunchUtils;


namespace RalmeNix.JsonModel.Enum
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum InterfaceResoureType
    {
        /// <summary>
        /// 空类型 不属于任何资源类型
        /// </summary>
        None,
        /// <summary>
        /// 预览
        /// </summary>
        Preview,
        /// <summary>
        /// 微课程
        /// </summary>
        MicroCourse,
        /// <summary>
        /// 资源
        /// </summary>
        Resource,
        /// <summary>
        /// 备课日志
        /// </summary>
        PrepareLog,
        /// <summary>
        /// 专题
        /// </summary>
        Topic,
        /// <summary>
        /// 投票
        /// </summary>
        Vote,
        /// <summary>
        /// 书本
        /// </summary>
        Book,
        /// <summary>
        /// 思维导图
        /// </summary>
        MindMap,
        /// <summary>
        /// 储存空间资源列表
        /// </summary>
        StorageResourcesList,
        /// <summary>
        /// 储存空间目录列表
        /// </summary>
        StorageCatlogList,
        /// <summary>
        /// Values are implicit after None=0, so inserting a member in the middle shifts every later
        /// one. Append new members before All.
        /// </summary>
        BookHotList,

        /// <summary>
        /// 试题
        /// </summary>
        Question,
        /// <summary>
        /// 试卷
        /// </summary>
        Paper,
        ATTACHMENT,
        BLACK_BOAD,
        COURSEWARESYNCDELETE,
        COURSEWARESYNCUSERDELETE,
        PLAN,
        PPTTEMPLATE,
        PREPARLE_LESSON,

        /// <summary>
        /// 所有的资源
        /// </summary>
        All = 9999
    }

    /// <summary>
    /// 本地所保存缓存分类枚举，按类型分划
    /// </summary>
    public enum ManagedCacheType
    {
        /// <summary>
        /// 课件
        /// </summary>
        [EnglishEnumDescription("Courseware")]
        [EnumDescription("课件")]
        PrepareLog = 0,
        /// <summary>
        /// 动画
        /// </summary>
        [EnglishEnumDescription("Flash")]
        [EnumDescription("动画")]
        Animation = 1,
        /// <summary>
        /// 音视频
        /// </summary>
        [EnglishEnumDescription("Video")]
        [EnumDescription("影音")]
        AudioVideo = 2,
        /// <summary>
        /// 图片
        /// </summary>
        [EnglishEnumDescription("Picture")]
        [EnumDescription("图片")]
        Image = 3,
        /// <summary>
        /// 文本
        /// </summary>
        [EnglishEnumDescription("Text")]
        [EnumDescription("文本")]
        Text = 4,
        /// <summary>
        /// 试卷
        /// </summary>
        [EnglishEnumDescription("Paper")]
        [EnumDescription("试卷")]
        Paper = 5,
        /// <summary>
        /// 试题
        /// </summary>
        [EnglishEnumDescription("Question")]
        [EnumDescription("试题")]
        Question = 6,
        /// <summary>
        /// 其它
        /// </summary>
        [EnglishEnumDescription("Others")]
        [EnumDescription("其他")]
        Other = 7,
        [EnglishEnumDescription("Storage resources")]
        [EnumDescription("存储空间资源")]
        StorageCatlogResource,
        [EnglishEnumDescription("Teaching material DIY")]
        [EnumDescription("教材DIY数据")]
        TeachingMaterialDIYData
    }

    /// <summary>
    /// 缓存分类枚举，按SQLite表格分类
    /// </summary>
    public enum CacheType
    {
        /// <summary>
        /// 资源缓存
        /// </summary>
        ResourceCache = 1,
        /// <summary>
        /// 带有ServerURL的缓存
        /// </summary>
        ServerCache = 2,
        /// <summary>
        /// 用户相关的缓存
        /// </summary>
        UserCache = 3,
        /// <summary>
        /// 用户相关的缓存，应用于上传数据
        /// </summary>
        UserLogidCache = 4,
        /// <summary>
        /// 应用于请求搜索时缓存请求参数
        /// </summary>
        SearchList = 5,
        BUSINESS,
        LOCAL
    }

    /// <summary>
    /// 模块
    /// </summary>
    public enum ModuleEnum
    {
        /// <summary>
        /// Values are not in ascending order (Plugin=10000 is listed last, DRM=400000 exceeds Max).
        /// Compare by name, not by order.
        /// </summary>
        ConfigInfo = 0,
        Default = 1000,
        QuestionCenter = 20000,
        DRM = 400000,
        Xmpp = 60000,
        AIDisk = 80000,
        Dls = 100000,
        ResourceCenter = 120000,
        Max = 140000,
        Plugin = 10000,
        /// <summary>
        /// Portal of the current module (CurrentPortalUrl + the module prefix).
        /// </summary>
        ResPortal = 160000,
        /// <summary>
        /// Question-module replies get their square brackets replaced (AfterRespFilter).
        /// </summary>
        QuestionModule = 180000
    }



    /// <summary>
    /// 文件存储路径中的文件夹名称
    /// </summary>
    public enum CommonFolderNameEnum
    {
        /// <summary>
        /// http上传的文件
        /// </summary>
        [EnumDescription("FileStorage/httpUploadFile")]
        HttpUpload
    }

    /// <summary>
    /// FileType
    /// </summary>
    public enum FileTypeEnum
    {
        /// <summary>
        /// 实体文件
        /// </summary>
        [EnumDescription("1")]
        RealFile = 0,
        /// <summary>
        /// 封面文件小图
        /// </summary>
        [EnumDescription("2")]
        CoverFileSmall = 1,
        /// <summary>
        /// 封面文件中图
        /// </summary>
        [EnumDescription("3")]
        CoverFileMiddle = 2,
        /// <summary>
        /// 大封面
        /// </summary>
        [EnumDescription("4")]
        ConverBig = 3,
        [EnumDescription("5")]
        Digest,
        [EnumDescription("6")]
        img
    }

    /// <summary>
    /// 配置信息Key的枚举
    /// </summary>
    public enum ConfigKeyEnum
    {
        /// <summary>
        /// latex_上传路径
        /// </summary>
        [EnumDescription("cgi-bin")]
        LaTextUri,

        [EnumDescription("scinseword_url")]
        ScienceWordUri,

        [EnumDescription("jhhb")]
        GeometryUrl,

        /// <summary>
        /// portal的Key
        /// </summary>
        [EnumDescription("resourceportal")]
        WebResource,

        /// <summary>
        /// 分析课堂行为的地址
        /// </summary>
        [EnumDescription("analize_classroom_behave_url")]
        AnalizeScheduleUrl,

        /// <summary>
        /// 公式编辑器
        /// </summary>
        [EnumDescription("formula_url")]
        FormulaUrl,

        /// <summary>
        /// 公式编辑器
        /// </summary>
        [EnumDescription("formula_url_wan")]
        FormulaUrl_Wan,

        /// <summary>
        /// 培训地址
        /// </summary>
        [EnumDescription("dls")]
        Dls,

        /// <summary>
        /// 培训地址
        /// </summary>
        [EnumDescription("dls_wan")]
        Dls_WAN,

        /// <summary>
        /// 本地题库地址
        /// </summary>
        [EnumDescription("examcenter_ssi")]
        ExamCenterUrl,

        /// <summary>
        /// 本地题库地址
        /// </summary>
        [EnumDescription("examcenter_ssi_wan")]
        ExamCenterUrl_WAN,

        /// <summary>
        /// 评测地址
        /// </summary>
        [EnumDescription("evaluate_ssi")]
        EvaluateUrl,

        /// <summary>
        /// 评测名称
        /// </summary>
        [EnumDescription("evaluate_name")]
        EvaluateName,

        /// <summary>
        /// 评测(外网)评测地址
        /// </summary>
        [EnumDescription("evaluate_ssi_wan")]
        EvaluateUrl_WAN,

        /// <summary>
        /// 是否显示云平台
        /// </summary>
        [EnumDescription("ShowCloudFile")]
        ShowCloudFile,

        /// <summary>
        /// 云盘地址
        /// </summary>
        [EnumDescription("clouddisk_url")]
        AiDiskUrl,

        /// <summary>
        /// 资源推送限制
        /// </summary>
        [EnumDescription("pad_download_limit_PushResource")]
        PushResourceLimit,

        #region 服务器配置地址
        /// <summary>
        /// 服务器地址内网
        /// </summary>
        [EnumDescription("portal")]
        PortalUri,

        /// <summary>
        /// 服务器地址外网
        /// </summary>
        [EnumDescription("portal_wan")]
        PortalUri_WAN,
        #endregion

        /// <summary>
        /// 最大文件大小
        /// </summary>
        [EnumDescription("file_maxlength")]
        UploadSizeLimit,
        /// <summary>
        /// 作品上传大小限制
        /// </summary>
        [EnumDescription("A_Mypicture_maxlength")]
        UploadWorksSizeLimit,
        /// <summary>
        /// 是否有云平台
        /// </summary>
        [EnumDescription("cloud_url")]
        CloudPlatformExist,
        /// <summary>
        /// 是否显示专题
        /// </summary>
        [EnumDescription("specialTheme_show")]
        SpecialThemeExist,
        /// <summary>
        /// 是否有网络音乐搜索
        /// </summary>
        [EnumDescription("Search_network_media")]
        NetMusicSearchExist,
        /// <summary>
        /// DLS WEBSERVER地址
        /// </summary>
        [EnumDescription("dls_redirect_url")]
        DlsRedirectURL,

        /// <summary>
        /// DLS外网WEBSERVER地址
        /// </summary>
        [EnumDescription("dls_redirect_url_wan")]
        DlsRedirectURL_WAN,

        /// <summary>
        /// 上传日志时间
        /// </summary>
        [EnumDescription("uploadLogTime")]
        UploadLogTime,
        /// <summary>
        /// 是否允许上传日志
        /// </summary>
        [EnumDescription("isAllowUploadLog")]
        IsAllowUploadLog,
        /// <summary>
        /// 上传日志接口
        /// </summary>
        [EnumDescription("uploadLogInterface")]
        UploadLogUri,

        /// <summary>
        /// 智仓直接读取的地址 当已经安装客户端后
        /// </summary>
        [EnumDescription("cloudzone_ssi")]
        CloudZoneUri,

        /// <summary>
        /// 智仓直接读取的地址  WAN 当已经安装客户端后
        /// </summary>
        [EnumDescription("cloudzone_ssi_wan")]
        CloudZoneUri_WAN,

        /// <summary>
        /// 批量上报记录  在线学习点击次数 下载 分享的地址
        /// </summary>
        [EnumDescription("analize_ssi")]
        AnalizeUri,

        /// <summary>
        /// WAN 批量上报记录  在线学习点击次数 下载 分享的地址
        /// </summary>
        [EnumDescription("analize_ssi_wan")]
        AnalizeUri_WAN,

        /// <summary>
        /// 一体机客户端运作管理手册的网页地址
        /// </summary>
        [EnumDescription("manager_url")]
        ManagerUri,

        /// <summary>
        /// WAN 一体机客户端运作管理手册的网页地址
        /// </summary>
        [EnumDescription("manager_url_wan")]
        ManagerUri_WAN,

        /// <summary>
        /// 平台版本
        /// </summary>
        [EnumDescription("platform_version")]
        PlatformVersion,

        /// <summary>
        /// 帮助中心
        /// </summary>
        [EnumDescription("document_help")]
        DocumentHelpUri,

        /// <summary>
        /// 帮助中心
        /// </summary>
        [EnumDescription("document_help_wan")]
        DocumentHelpUri_WAN,

        /// <summary>
        /// 习题库
        /// </summary>
        [EnumDescription("resourceportal")]
        QuestionBankPortal,

        /// <summary>
        /// 习题库
        /// </summary>
        [EnumDescription("resourceportal_wan")]
        QuestionBankPortal_WAN,

        /// <summary>
        /// 内容库
        /// </summary>
        [EnumDescription("resourceportal")]
        ContentBankPortal,

        /// <summary>
        /// 内容库
        /// </summary>
        [EnumDescription("resourceportal_wan")]
        ContentBankPortal_WAN,

        /// <summary>
        /// DRM
        /// </summary>
        [EnumDescription("drmportal")]
        DrmPortal,

        /// <summary>
        /// DRM
        /// </summary>
        [EnumDescription("drmportal_wan")]
        DrmPortal_WAN,

        /// <summary>
        /// 私人文件库 日志文件库 HTTPLIBRARY  共用的Protal
        /// </summary>
        [EnumDescription("resourceportal")]
        UnifiedPortal,

        /// <summary>
        /// 私人文件库 日志文件库 HTTPLIBRARY  共用的Protal
        /// </summary>
        [EnumDescription("resourceportal_wan")]
        UnifiedPortal_WAN,

        #region 资源库
        /// <summary>
        /// 分校编号
        /// </summary>
        [EnumDescription("branch_number")]
        BranchNumber,
        /// <summary>
        /// 资源库SSI内网所用portal
        /// </summary>
        [EnumDescription("resourceportal")]
        ResoueceBankPortal,

        /// <summary>
        /// 资源库SSI外网所用portal
        /// </summary>
        [EnumDescription("resourceportal_wan")]
        ResoueceBankPortal_WAN,

        /// <summary>
        /// 资源库云地址
        /// </summary>
        [EnumDescription("cce_rescloud_url")]
        ResourceBankUrl,

        /// <summary>
        /// 外网下的资源库云地址
        /// </summary>
        [EnumDescription("cce_rescloud_url_wan")]
        ResourceBankUrl_WAN,

        /// <summary>
        /// ECP资源库云平台
        /// </summary>
        [EnumDescription("ecp_rescloud_url")]
        ResourceBankUrl_ECP,

        #endregion
        /// <summary>
        /// 音频流地址
        /// </summary>
        [EnumDescription("rtmp_url")]
        RtmpUrl,
        /// <summary>
        /// 音频流地址
        /// </summary>
        [EnumDescription("rtmp_url_wan")]
        RtmpUrl_WAN,

        /// <summary>
        /// http音频地址
        /// </summary>
        [EnumDescription("http_audio_url")]
        HttpAudioUrl,

        /// <summary>
        /// http音频地址
        /// </summary>
        [EnumDescription("http_audio_url_wan")]
        HttpAudioUrlWan,

        /// <summary>
        ///protal登录类型 
        /// </summary>
        [EnumDescription("protal_login_type")]
        protalLoginType,

        /// <summary>
        /// 是否存在ECP资源云
        /// </summary>
        [EnumDescription("exist_ecp_rescloud")]
        ExistEcpResCloud,
        /// <summary>
        /// 讲解时，保存PPT路径
        /// </summary>
        [EnumDescription("teach_ppt_local")]
        Teach_ppt_local,
        /// <summary>  
        /// 授课版本（前授课后授课）
        /// </summary>
        [EnumDescription("current_system_mode")]
        CurrentSystemMode,

        /// <summary>
        /// 是否显示上互联网功能
        /// </summary>
        [EnumDescription("support_to_learn_on_the_internet")]
        SupportToLearnOnTheInternet,
        /// <summary>
        /// ECP DLS培训系统地址
        /// </summary>
        [EnumDescription("ecp_dls_url")]
        EcpDlsUrl,

        /// <summary>
        /// 普通资源可上传资源大小配置项
        /// </summary>
        [EnumDescription("attach_limit_normal_res")]
        AttachLimitNormalRes,

        /// <summary>
        /// 云地址
        /// </summary>
        [EnumDescription("cloudzone_basepath")]
        CloudzoneBasepath,

        /// <summary>
        /// WAN下云地址
        /// </summary>
        [EnumDescription("cloudzone_basepath_wan")]
        CloudzoneBasepathWan,

        /// <summary>
        /// 是否开启定时教案设置
        /// </summary>
        [EnumDescription("teachingPlan_set")]
        TeachingPlanSet,
        /// <summary>
        /// 自定义底图
        /// </summary>
        [EnumDescription("customlogo_pic")]
        CustomLogoPic,


        /// <summary>
        /// 首页跳转的网站
        /// </summary>
        [EnumDescription("feedback_url")]
        FeedBackUrl,

        /// <summary>
        /// 备授课导航栏 授课前
        /// </summary>
        [EnumDescription("before_class_name")]
        CCELessonPrepareionNavigation_BeforeClassName,

        /// <summary>
        /// 备授课导航栏 授课前
        /// </summary>
        [EnumDescription("before_class")]
        CCELessonPrepareionNavigation_BeforeClassEnable,

        /// <summary>
        /// 备授课导航栏 授课中
        /// </summary>
        [EnumDescription("in_class_name")]
        CCELessonPrepareionNavigation_InClassName,

        /// <summary>
        /// 备授课导航栏 授课后
        /// </summary>
        [EnumDescription("after_class_name")]
        CCELessonPrepareionNavigation_AfterClassName,

        /// <summary>
        /// 备授课导航栏 授课后
        /// </summary>
        [EnumDescription("after_class")]
        CCELessonPrepareionNavigation_AfterClassEnable,


        /// <summary>
        /// Every value here is a server configuration key name. Several members share the same key,
        /// for example resourceportal, so key-to-member lookup is ambiguous and returns whichever
        /// match is found.
        /// </summary>
        [EnumDescription("pc_screencast_hight")]
        PcScreencastHighConfig,

        /// <summary>
        /// 试题是否需要知识点
        /// </summary>
        [EnumDescription("question_need_Knowledge")]
        QuestionNeedKnowledge,

        /// <summary>
        /// 课例评论开关
        /// </summary>
        [EnumDescription("ClassLibrary_comment_onoff")]
        ClassLibraryCommentOnOff,

        /// <summary>
        /// AI机器人开关
        /// </summary>
        [EnumDescription("AIrobot_onoff")]
        AIrobot_OnOff,
        /// <summary>
        /// AI机器人H5地址
        /// </summary>
        [EnumDescription("AIrobot_H5url")]
        AIrobot_H5url,

        /// <summary>
        /// The description strings are case-sensitive keys. The Android and iOS variants differ
        /// only in suffix.
        /// </summary>
        [EnumDescription("aiteaching_qrcode_url_android")]
        Qrcode_Url_Android,

        [EnumDescription("aiteaching_qrcode_url_IOS")]
        Qrcode_Url_IOS,

        /// <summary>
        /// 离线公式编辑器地址
        /// </summary>
        [EnumDescription("formula_url_local")]
        FormulaOfflineUrl,

        /// <summary>
        /// 离线本地题库地址
        /// </summary>
        [EnumDescription("examcenter_ssi_local")]
        localExamcenterUrl,

        /// <summary>
        /// 离线评测地址
        /// </summary>
        [EnumDescription("evaluate_ssi_local")]
        LocalEvaluaterUrl,

        /// <summary>
        /// 离线智仓地址
        /// </summary>
        [EnumDescription("cloudzone_ssi_local")]
        LocalCloudZoneUri,

        /// <summary>
        /// 离线批量上报记录地址
        /// </summary>
        [EnumDescription("analize_ssi_local")]
        LocalAnalizeUri,

        /// <summary>
        /// 离线运作管理手册地址
        /// </summary>
        [EnumDescription("manager_url_local")]
        LocalManagerUri,

        /// <summary>
        /// 资源中心服务Portal（内网）
        /// </summary>
        [EnumDescription("resservice_portal")]
        LanPortalUrl_ResService,

        /// <summary>
        /// 资源中心服务Portal（外网）
        /// </summary>
        [EnumDescription("resservice_portal_wan")]
        WanPortalUrl_ResService,

        /// <summary>
        /// 教学平台Portal（内网）
        /// </summary>
        [EnumDescription("teaching_portal")]
        LanPortalUrl_Teaching,

        /// <summary>
        /// 教学平台Portal（外网）
        /// </summary>
        [EnumDescription("teaching_portal_wan")]
        WanPortalUrl_Teaching,

        /// <summary>
        /// 本地用户所属服务地址（内网）
        /// </summary>
        [EnumDescription("local_domain")]
        Local_Domain,

        /// <summary>
        /// 本地用户所属服务地址（外网）
        /// </summary>
        [EnumDescription("xmpp_domain_wan")]
        XMPP_Domain_WAN,

        /// <summary>
        /// 外网是否支持XMPP，"1" 支持
        /// </summary>
        [EnumDescription("xmpp_support_wan")]
        XMPP_SUPPORT_WAN,

        /// <summary>
        /// 作品上传大小限制，格式 ext:size,ext:size
        /// </summary>
        [EnumDescription("push_teaching_media_upload")]
        PushTeachingMediaUpload,

        /// <summary>
        /// 授课资源上传大小限制，格式 ext:size,ext:size
        /// </summary>
        [EnumDescription("push_teaching_resource_upload")]
        PushTeachingResourceUpload,

        /// <summary>
        /// 远程服务Portal地址
        /// </summary>
        [EnumDescription("remote_portal")]
        RemotePortal,

        /// <summary>
        /// 爱盘对象存储地址
        /// </summary>
        [EnumDescription("oss_web_url")]
        ossWebUrl,
        [EnumDescription("allowmanageschoolsection")]
        allowManageSchoolSection,
        [EnumDescription("appconfig_rootorgexistence")]
        AppConfig_RootOrgExistence,
        [EnumDescription("cce_url_lan")]
        cce_url_lan,
        [EnumDescription("cce_url_wan")]
        cce_url_wan,
        [EnumDescription("cloudeducationallow_uploadscharetype")]
        CloudEducationallow_UploadSchareType,
        [EnumDescription("cloudrespoolcodekey")]
        CloudResPoolCodeKey,
        [EnumDescription("config_key_branch_bloc_code")]
        CONFIG_KEY_BRANCH_BLOC_CODE,
        [EnumDescription("disabledlikecomment")]
        DisabledLikeComment,
        [EnumDescription("ecp_url")]
        ecp_url,
        [EnumDescription("interactiveclasshelponlineurl")]
        InteractiveClassHelpOnlineUrl,
        [EnumDescription("interactivehelponlineurl")]
        InteractiveHelpOnlineUrl,
        [EnumDescription("isdistrictcity")]
        IsDistrictCity,
        [EnumDescription("iseditatdistrictlevel")]
        IsEditAtDistrictLevel,
        [EnumDescription("isopendistrictshare")]
        IsOpenDistrictShare,
        [EnumDescription("knowledgeismustsettings")]
        KnowledgeIsMustSettings,
        [EnumDescription("new_teach_plan")]
        NEW_TEACH_PLAN,
        [EnumDescription("paperknowledgesetting")]
        PaperKnowledgeSetting,
        [EnumDescription("picturecomment")]
        PictureComment,
        [EnumDescription("questionresourcebranchname")]
        QuestionResourceBranchName,
        [EnumDescription("resourcecenterallnetworkenabled")]
        ResourceCenterAllNetworkEnabled,
        [EnumDescription("resourcerealpath")]
        resourceRealPath,
        [EnumDescription("robotwebsiteurl")]
        RobotWebSiteUrl,
        [EnumDescription("scraperevaluatename")]
        ScraperEvaluateName,
        [EnumDescription("selectdistrictflag")]
        selectDistrictFlag,
        [EnumDescription("starttest_analysis")]
        StartTest_ANALYSIS,
        [EnumDescription("teacherassitantresourceplayer_tempalteselectamount")]
        teacherAssitantResourcePlayer_TempalteSelectAmount,
        [EnumDescription("teacherplanword_isdefaultrich")]
        TeacherPlanWord_IsDefaultRich,
        [EnumDescription("teachplaneditmode")]
        teachPlanEditMode,
        [EnumDescription("userorgtypeoption")]
        UserOrgTypeOption,
        [EnumDescription("xmhzwlljy")]
        XMHZWLLJY,
        [EnumDescription("xtjxzx_robot_isenabled")]
        XTJXZX_Robot_IsEnabled,
        [EnumDescription("yjx_starttest_analysis")]
        YJX_StartTest_ANALYSIS,
        [EnumDescription("zztandroid")]
        ZZTandroid,
        [EnumDescription("zztios")]
        ZZTios,
        [EnumDescription("only_district_resource_center_share_to_platform")]
        只有区本级资源中心可以将本区资源分享到平台
    }

    /// <summary>
    /// Explicit values starting at 1, so default(DBResourceReqType) is 0 and matches no member.
    /// </summary>
    public enum DBResourceReqType
    {
        /// <summary>
        /// 资源唯一ID    
        /// </summary>
        ResourceID = 1,

        /// <summary>
        /// 资源子类ID
        /// </summary>
        SubContentType = 2,

        /// <summary>
        /// 资源名称
        /// </summary>
        LogName = 3,
        UserLogId
    }
}
