/*
 * Integer codes for usage records sent to the server, grouped in regions by feature. The feature
 * sections give each member an explicit six-digit code. Outside the alias block at the end, no two
 * members share a value. The long run of names after the sections has no explicit values, so C#
 * numbers it upward from the last explicit member and its codes depend on position. The alias
 * block reuses earlier codes, so an alias and its target convert to the same integer and compare
 * equal.
 */
namespace RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon
{
    /// <summary>
    /// 普通记录上报类型
    /// </summary>
    public enum RecordCommonType
    {
        #region "备课功能"

        #region 2.3.1 备课_网络备课

        #region 2.3.1.1 教学设计

        /// <summary>
        /// Values in the feature sections are explicit, so moving these lines does not change what
        /// is sent. Only the implicit run further down depends on order.
        /// </summary>
        备课功能_教学设计_导入 = 231010,
        备课功能_教学设计_自动生成 = 231040,

        #endregion
        #endregion

        #region 2.3.2 备课_课件备课

        备课功能_课件_浏览课本 = 230040,

        #region 2.3.1.1 操作

        备课功能_课件操作 = 232010,

        #endregion

        备课功能_课件_导入PPT = 232020,
        备课功能_课件_预览授课 = 232030,
        备课功能_课件_备课登出 = 232040,

        #endregion

        #region 2.3.3 备课_资源库

        备课功能_资源库_插入资源 = 232050,
        #endregion

        #region 2.3.6.3 系统提示

        备课功能_系统提示_检测提示 = 236010,
        备课功能_系统提示_我的通知 = 236020,
        #endregion

        #region 2.3.7.3 系统设置

        备课功能_系统设置_服务器设置 = 237010,
        备课功能_系统设置_语言切换 = 237020,
        备课功能_系统设置_缓存管理 = 237030,
        备课功能_系统设置_备课设置 = 237040,
        备课功能_系统设置_授课工具栏设置 = 237050,
        备课功能_系统设置_备课组播方式设置 = 237060,
        #endregion

        #region 2.3.10 备课_智能测验

        备课功能_智能测验_智能测验 = 238010,
        #endregion

        #endregion

        #region "授课功能"
        #region 2.3.1发布推送
        授课功能_授课_发布_推送 = 240010,
        #endregion
        #region 2.3.5 授课_画笔
        授课功能_授课_画笔 = 240050,
        #endregion

        #region 2.3.6 授课_橡皮擦
        授课功能_授课_橡皮擦 = 240060,
        #endregion

        #region 2.3.7 授课_放大镜
        授课功能_授课_放大镜 = 240070,
        #endregion

        #region 2.3.8 授课_聚光灯
        授课功能_授课_聚光灯 = 240080,
        #endregion

        #region 2.3.9 授课_幕布
        授课功能_授课_幕布 = 240090,
        #endregion

        #region 2.3.10 授课_公式编辑器
        授课功能_授课_公式编辑 = 240100,
        #endregion

        #region 2.3.11 授课_几何画板
        授课功能_授课_几何画板 = 240110,
        #endregion

        #region 2.3.16开启随堂问答
        授课功能_授课_课堂提问_截图提问 = 240160,//（签到、抢答、选人、问答推送、问答详情、问答停止）
        授课功能_授课_查看作答 = 240170,
        #endregion

        #region 2.3.18 推送学习资源
        授课功能_授课_学习资源_推送学习资源 = 240180,
        #endregion

        #region 2.3.20 查看作答详情
        授课功能_授课_查看作答详情 = 240200,//（被选答者作答情况）
        #endregion

        #region 2.3.21 授课_课堂投影
        授课功能_授课_课堂投影 = 240210,
        #endregion

        #region 2.3.22 授课_课堂锁定
        授课功能_授课_课堂锁屏 = 240220,
        #endregion

        #region 2.3.24 授课_思维导图
        授课功能_授课_思维导图_创建导图 = 240240,
        授课功能_授课_思维导图_浏览成果 = 240250,
        授课功能_授课_思维导图_合并导图 = 240260,
        #endregion

        #region 2.3.25 授课_手写板
        授课功能_授课_手写板_手写识别 = 240270,
        授课功能_授课_手写板_语音朗读 = 240280,
        授课功能_授课_手写板_资源搜索 = 240290,
        #endregion
        #region 2.3.26 授课_返回桌面
        授课功能_授课_返回桌面 = 240300,
        #endregion

        #region 2.3.27 授课_隐藏顶栏
        授课功能_授课_隐藏工具栏 = 240310,
        #endregion
        #region 2.3.29 授课_任务记录
        授课功能_授课_任务记录 = 240320,
        #endregion
        #region 2.3.31返回课件
        授课功能_授课_返回课件 = 240340,
        #endregion
        #region 2.3.32 授课_工具栏横竖形切换
        授课功能_授课_工具栏横竖形切换 = 240350,
        #endregion

        #region 2.3.33 授课_作答对比
        授课功能_授课_作答对比 = 240360,
        #endregion

        #region 2.3.34 授课_讲解操作
        授课功能_授课_讲解操作 = 240370,
        #endregion
        #region 2.3.35学科教材切换
        授课功能_授课_切换教材 = 240380,
        /// <summary>
        /// RandomName in the alias block shares this member's value, 140080.
        /// </summary>
        授课功能_授课_随机点名 = 140080,
        #endregion

        #region 2.3.36 授课_计时器
        授课功能_授课_计时器 = 240390,
        #endregion

        #region 授课_计算器
        授课功能_授课_计算器 = 240410,

        #endregion
        #endregion
        /// <summary>
        /// First member without a value: it takes 240411, one past 授课功能_授课_计算器 = 240410, and each
        /// following member adds one. Inserting, removing or reordering a name anywhere in this run
        /// shifts the codes of every member after it.
        /// </summary>
        BankDuJvensi,
        BeikePptSummaryToolbar,
        ChangedResourceExtendPractice,
        ChangeSetting,
        ClickPushMethod,
        CloseBookInteractive,
        COURSE_ACTION,
        D作为资源进行修改保存,
        GENERATE_PLAN_TEAM_COMFIRM,
        IMPORT_PLAN,
        JXZX_XTCK_HJJC_05,
        KTXTDTD_PREPARE_IMPORT_RESULT,
        KTXTDTD_SEND_ANSWER_RESULT,
        KTXTDTD_UPLOAD_RESOURCE,
        LightCpDistribute,
        Link_MindMapCheckResult,
        LocalResourceUseRecord,
        NewsPublishEnterAction,
        OpenBook,
        OpenScreenRecord,
        OperaterPIC162C60,
        OUTDATEDCOURSE,
        PAPERSTATUS,
        PAPERSTUDENTANSWER,
        PersonalPushApi,
        PushComparison,
        PushIPPTBBlue,
        PushResource,
        Record_GeneralFileNewWordListenPronounce,
        Record_GeneralFileNewWordRecognise,
        Record_GeneralFileNewWordSearch,
        RESOURCE_OPERATE_REC,
        ResourceBankOfOperation,
        ResourceCenterItextFileMgrRes,
        ResourceEditConfigTool,
        ResourceKeepOpen,
        ShowResultForCompare,
        TeachCenter_CoursewareShow,
        TeacherEditLessonPackagePPT,
        TeachRecordAddPicture,
        TeachRecordAddPPTPage,
        TeachRecordAddVedio,
        TeachRecordBlackboard,
        TeachRecordInteractionPhoto,
        TeachRecordInteractionVedio,
        TeachRecordPreVideo,
        TeachRecordSandPlatform,
        TOOL,
        上课_上课备课_切换板式,
        上课_下课,
        上课_单班双用连班,
        上课_备课模式下开始上课,
        上课_展开导航菜单,
        上课_展开结构图,
        上课_插入音频批注,
        上课_播放右侧视频,
        上课_播放编演视频,
        上课_播放课程包右侧视频,
        上课_播放课程包编演视频,
        上课_播放音频批注,
        上课_播放音频课件,
        上课_收起导航菜单,
        上课_收起结构图,
        上课_显示古楠编演,
        上课_显示批注,
        上课_显示课程包古楠编演,
        上课_暂停右侧视频,
        上课_暂停编演视频,
        上课_暂停课程包右侧视频,
        上课_暂停课程包编演视频,
        上课_暂停音频批注,
        上课_暂停音频课件,
        上课_点击课件,
        上课_自动下课,
        上课_退出当前班级,
        上课_选择音频批注,
        上课_隐藏古楠编演,
        上课_隐藏批注,
        上课_隐藏课程包古楠编演,
        上课结束,
        /// <summary>
        /// The trailing 138 and 252 are part of the identifiers only, and these members still get
        /// their values from their position in the run.
        /// </summary>
        备课与上课_初三下学期_数学_勾股定理_138,
        备课与上课_高一下学期_数学_必修2_252,
        备课与上课_高三上学期_数学_必修2_概率_138,
        常用数据_上课时间,
        常用数据_从备课界面编辑课程表,
        常用数据_切换课程表,
        常用数据_创建课程表,
        常用数据_删除课程表中的课件,
        常用数据_向下同步课程表,
        常用数据_添加课件到课程表,
        常用数据_演示课程表,
        常用数据_演示课程表中的课件,
        课件使用记录_备课界面编辑课件,
        课件使用记录_新建课件,
        课件使用记录_添加课件到课程表,
        课件使用记录_演示课件,
        课件使用记录_选择课件,
        /// <summary>
        /// Last member of the run, at 240508 after 98 implicit members. The whole run lies above
        /// every explicit code, so it collides with none of them.
        /// </summary>
        选择教材,
        // Callers' names for the features above: they send the same codes.
        UseCalculator = 授课功能_授课_计算器,
        RandomName = 授课功能_授课_随机点名,
        TeachCenter_BrushShow = 授课功能_授课_画笔,
        TeachCenter_EraserShow = 授课功能_授课_橡皮擦,
        TeachCenter_Magnifier = 授课功能_授课_放大镜,
        TeachCenter_SearchLight = 授课功能_授课_聚光灯,
        TeachCenter_Curtain = 授课功能_授课_幕布,
        TeachCenter_GeometryPaintingClick = 授课功能_授课_几何画板,
        TeachCenter_ClassLockSubmit = 授课功能_授课_课堂锁屏,
        /// <summary>
        /// The alias name repeats the code it stands for, 240210.
        /// </summary>
        Type_240210 = 授课功能_授课_课堂投影,
        KTXTDTD_NEW_MINDMAP = 授课功能_授课_思维导图_创建导图,
        BOOK_SWITCH_CATALOG = 授课功能_授课_切换教材,
        /// <summary>
        /// An alias may point at any earlier member, here a system-settings code, 237020.
        /// </summary>
        LanguageLog = 备课功能_系统设置_语言切换,
        ScanCacheBtnClick = 备课功能_系统设置_缓存管理,
        SetServerIpInfo = 备课功能_系统设置_服务器设置
    }
}
