using MelroRex.LaunchUtils;

namespace AddinService.Enum.Resource
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum HotType
    {
        /// <summary>
        /// None has no EnumNeedDownload attribute, unlike most members, so any lookup of that
        /// attribute must handle its absence.
        /// </summary>
        None,

        /// <summary>
        /// 全部
        /// </summary>
        [EnumNeedDownload(false)]All,

        /// <summary>
        /// 图书类型:不可下载
        /// </summary>
        [EnumNeedDownload(true)]Book,

        /// <summary>
        /// 资源：不可下载
        /// </summary>
        [EnumNeedQueryDetails(true), EnumNeedDownload(true)]Resource,

        /// <summary>
        /// 试卷类型
        /// </summary>
        [EnumNeedDownload(false)]TestPaper,

        /// <summary>
        /// 预览试卷结果
        /// </summary>
        [EnumNeedDownload(false)]PreviewResultPaper,

        /// <summary>
        /// 投票
        /// </summary>
        [EnumNeedDownload(false)]Vote,

        /// <summary>
        /// 课时
        /// </summary>
        [EnumNeedDownload(false)]CourseHour,

        /// <summary>
        /// 问题
        /// </summary>
        [EnumNeedDownload(false)]Questions,

        /// <summary>
        /// 问答
        /// </summary>
        [EnumNeedDownload(false)]Discuss,

        /// <summary>
        /// 备课资源
        /// </summary>
        [EnumNeedDownload(false)]PreLesson,

        /// <summary>
        /// 备课EPUB预览
        /// </summary>
        [EnumNeedDownload(false)]EpubPreLog,

        /// <summary>
        /// 备课EPUB3预览
        /// </summary>
        [EnumNeedDownload(false)]Epub3PreLog,

        /// <summary>
        /// 备课PPT预览
        /// </summary>
        [EnumNeedDownload(true)]PptPreLog,

        /// <summary>
        /// 备课NONE类型预览
        /// </summary>
        [EnumNeedDownload(false)]NonePreLog,

        /// <summary>
        /// 教案，有编辑能力
        /// </summary>
        [EnumNeedDownload(true)]TeachPlan,

        /// <summary>
        /// 资源中心的内置资源会包含试卷、文档、图片，视频、音频，压缩包等
        /// </summary>
        [EnumNeedDownload(true),EnumNeedQueryDetails(false)]BuildInHot,

        /// <summary>
        /// 学生答案
        /// </summary>
        [EnumNeedDownload(true),EnumNeedQueryDetails(false)]StudentsAnswer,

        /// <summary>
        /// 课题
        /// </summary>
        [EnumNeedDownload(false)]TopicGroup,

        /// <summary>
        /// 投票 统计 资源类型
        /// </summary>
        [EnumNeedDownload(false)]TeachResultVote,

        /// <summary>
        /// 公式编辑器
        /// </summary>
        [EnumNeedDownload(true),EnumNeedQueryDetails(true)]FormulaEditor,

        /// <summary>
        /// 几何画板
        /// </summary>
        [EnumNeedDownload(true)]GeoPanel,

        /// <summary>
        /// 专用工具
        /// </summary>
        [EnumNeedDownload(true)]SubjectTool,

        /// <summary>
        /// 压缩文件
        /// </summary>
        [EnumNeedDownload(true)]ZipFile,

        /// <summary>
        /// 纯链接资源
        /// </summary>
        [EnumNeedDownload(false)]Coursewarelinks,

        /// <summary>
        /// 思维导图
        /// </summary>
        [EnumNeedDownload(true)]MindMap,

        /// <summary>
        /// 课堂问答智能识别
        /// </summary>
        [EnumNeedDownload(false)]Recognize,

        /// <summary>
        /// 游戏化练习
        /// </summary>
        [EnumNeedDownload(false), EnumNeedQueryDetails(true)]GameExercise,

        /// <summary>
        /// 课堂练习
        /// </summary>
        [EnumNeedDownload(false)]Exercise,

         /// <summary>
        /// 课后练习
        /// </summary>
        [EnumNeedDownload(false)]HomeWork,

        /// <summary>
        /// 发布课堂投影
        /// </summary>
        [EnumNeedDownload(false)]Projection,

        /// <summary>
        /// 发布投影不提交
        /// </summary>
        [EnumNeedDownload(false)]NoSubmitProjection,

        /// <summary>
        /// 单个加分学生
        /// </summary>
        [EnumNeedDownload(false)]SingStudentAnswer,

        /// <summary>
        /// 班级所有学生加分
        /// </summary>
        [EnumNeedDownload(false)]ClassQuestion,

        /// <summary>
        /// 备课学력
        /// </summary>
        [EnumNeedDownload(false)]Learn,

        /// <summary>
        /// 发布端推送内容列表
        /// </summary>
        [EnumNeedDownload(false), EnumNeedQueryDetails(false)]PushList,

        /// <summary>
        /// 接收端推送详细信息
        /// </summary>
        [EnumNeedDownload(false)]PushInfo,

        /// <summary>
        /// 插入特殊题库试题
        /// </summary>
        [EnumNeedDownload(false)]
        SpecialQuestion,

        /// <summary>
        /// 课堂生成试卷发布
        /// </summary>
        [EnumNeedDownload(false), EnumDescription("ProjectionStudents")]
        ProjectionStudents,

        /// <summary>
        /// 预览中课件预览
        /// </summary>
        [EnumNeedDownload(false)]
        SelectCourseWareview,

        /// <summary>
        /// 课堂提问投票学生提交页
        /// </summary>
        [EnumNeedDownload(false)]
        VoteStudent,

        /// <summary>
        /// 客观题统计弹窗可对比组件
        /// </summary>
        [EnumNeedDownload(false)]
        ComparedQuestionResult,

        /// <summary>
        /// 目录提问
        /// </summary>
        [EnumNeedDownload(false)]
        CatalogQuestion,

        /// <summary>
        /// 截屏拍照
        /// </summary>
        [EnumNeedDownload(false)]
        DeskTopCapture,

        /// <summary>
        /// 章回书切换
        /// </summary>
        [EnumNeedDownload(false)]
        SwitchBookCatalog,

        /// <summary>
        /// 板书接头
        /// </summary>
        [EnumNeedDownload(true)]
        HandwrittenRecognition,

        /// <summary>
        /// 工具栏配置
        /// </summary>
        ToolBarConfig,

        /// <summary>
        /// 作品库
        /// </summary>
        [EnumNeedDownload(false)]
        WorksLibrary ,  

        /// <summary>
        /// 作品库作品排名
        /// </summary>
        [EnumNeedDownload(false)]
        WorksRanking ,  

        /// <summary>
        /// 作品库作品评论
        /// </summary>
        [EnumNeedDownload(false)]
        WorksEvaluate ,  

        /// <summary>
        /// 扫码拍照
        /// </summary>
        [EnumNeedDownload(false)]
        ScanCapture,

        /// <summary>
        /// 备教场景试卷资源统计
        /// </summary>
        [EnumNeedDownload(false)]
        PrepareLessonPaperStudentResult,

        /// <summary>
        /// 授课场景试卷资源统计
        /// </summary>
        [EnumNeedDownload(false)]
        PaperStudentResult,

        /// <summary>
        /// 授课场景游戏试卷资源统计（目前服务端返回都一样的数据，暂时和授课场景试卷区分开）
        /// </summary>
        [EnumNeedDownload(false)]
        GameExerciseStudentResult,

        /// <summary>
        /// 添加附件
        /// </summary>
        [EnumNeedDownload(false),EnumNeedQueryDetails(false)]
        AddAttach,

        /// <summary>
        /// 在线资源
        /// </summary>
        [EnumNeedDownload(false), EnumNeedQueryDetails(true)]
        OnlineResource,

        /// <summary>
        /// 网页资源
        /// </summary>
        [EnumNeedDownload(false)]
        WebResource,

        /// <summary>
        /// 授课场景试卷习题对比换题
        /// </summary>
        [EnumNeedDownload(false)]
        ComparisonChangeQuetsion,

        /// <summary>
        /// 授课场景试卷习题对比换题 查询其他习题
        /// </summary>
        [EnumNeedDownload(false)]
        QueryQuetsion,

        /// <summary>
        /// 典型卷资源
        /// </summary>
        [EnumNeedDownload(false)]
        ExamPaper,

        /// <summary>
        /// 学生答案对比录播资源库统计
        /// </summary>
        [EnumNeedDownload(false)]
        StudentAnswerCompareLibrary,

        /// <summary>
        /// 学生答案对比查看报表
        /// </summary>
        [EnumNeedDownload(false)]
        StudentAnswerCompare,

        /// <summary>
        /// 学生答案列表统计
        /// </summary>
        [EnumNeedDownload(false)]
        StudentAnswerStatics,

        /// <summary>
        /// 答案统计弹窗-学生筛选面板
        /// </summary>
        [EnumNeedDownload(false)]
        AnswerStaticsStudentResultInfo,
        /// <summary>
        /// 把题目转换成课题
        /// </summary>
        [EnumNeedDownload(false)]
        QuestionConvertTopic,

        /// <summary>
        /// 更新自动分组
        /// </summary>
        [EnumNeedDownload(false)]
        MantainAutoGroup,

        /// <summary>
        /// 微课
        /// </summary>
        [EnumNeedDownload(false)]
        MicroCourse,
        /// <summary>
        /// 计算器
        /// </summary>
        [EnumNeedDownload(false)]
        Calc,

        /// <summary>
        /// 时钟
        /// </summary>
        [EnumNeedDownload(false)]
        Clock,

        /// <summary>
        /// 微课课堂测试试卷资源统计
        /// </summary>
        [EnumNeedDownload(false)]
        MicroCurriculumPaperStudentResult,
        
        /// <summary>
        /// 微课课堂测试单题试题统计详情
        /// </summary>
        [EnumNeedDownload(false)]
        QuestionStudentAnswerDetailResult,

        /// <summary>
        /// 拍照投影素材
        /// </summary>
        [EnumNeedDownload(false), EnumNeedQueryDetails(false)]
        PhotoProjection,

        /// <summary>
        /// 视频录屏素材
        /// </summary>
        [EnumNeedDownload(false), EnumNeedQueryDetails(false)]
        VideoScreen,

        /// <summary>
        /// 在线资源-活动前
        /// </summary>
        [EnumNeedDownload(false)]
        LearningBefore,

        /// <summary>
        /// 在线资源-课堂活动
        /// </summary>
        [EnumNeedDownload(false)]
        ClassRoomActivity,

        /// <summary>
        /// 在线资源-课后作业
        /// </summary>
        [EnumNeedDownload(false)]
        HomeWorkActivity,

        /// <summary>
        /// 在线资源-授课资源
        /// </summary>
        [EnumNeedDownload(false)]
        ResourceForTeach,

        /// <summary>
        /// 默认，通用配置
        /// </summary>
        [EnumNeedDownload(false), EnumNeedQueryDetails(false)]
        DefaultNormal,

        /// <summary>
        /// 现在
        /// </summary>
        [EnumNeedDownload(false), EnumNeedQueryDetails(false)]
        MindMapOldPicAttachment,

        /// <summary>
        /// 新增智能组卷统计页-课堂测试
        /// </summary>
        [EnumNeedDownload(false)]
        TeachResultSamrtExam,

        /// <summary>
        /// 智能组卷
        /// </summary>
        [EnumNeedDownload(false)]
        SmartOrganizePaper,

        /// <summary>
        /// 作品word
        /// </summary>
        [EnumNeedDownload(true), EnumNeedQueryDetails(false)]
        WorksWord,

        /// <summary>
        /// 作品文本
        /// </summary>
        [EnumNeedDownload(true), EnumNeedQueryDetails(false)]
        WorksText,
        AddPublishQuestion,
        Ainori,
        AL_SCRIPT,
        AL_VOTE_TASK,
        AL_VSTUDIO,
        [EnumNeedDownload(true)]Animation,
        Answer,
        AnswerDetails,
        AnswerGameResult,
        AnswerResource,
        AnswerResult,
        AntiStudentProjection,
        App,
        Area,
        AtTaskPreviewTopic,
        Audio,
        AudioEdit,
        AudioFile,
        AudioRecord,
        Auxiliary_question,
        [EnumNeedDownload(true)]BackupData = MindMap,
        [EnumNeedDownload(true)]BackupFile = GeoPanel,
        BookOfMasterResult = 105,
        BookTeachSet,
        ChineseRecordColorNote,
        Class,
        ClassWorkAwardRank,
        CloudFile,
        Common,
        Common_File,
        Config,
        ConnectPpt,
        Course,
        COURSE_PLAN,
        CoursePackage,
        CourseRecordExercises,
        CourseRecordMicro,
        CourseRecordPage,
        CourseRecordQuestion,
        CourseRecordSolution,
        CourseRecordStudycard,
        CourseRecordTestpaper,
        [EnumNeedDownload(true)]CourseResource = Book,
        Courseware = 126,
        CreateTestPaper,
        CreateTopic,
        CurrentAnswer,
        CustomerCourseware,
        DANG,
        DefaultHot,
        DistinctResource,
        Diy,
        Doc,
        [EnumNeedDownload(true)]Document,
        DoHomework,
        Download,
        EBOOK,
        EditOffline,
        EditOnline,
        EditResourceRelease,
        EduResource,
        EPUB,
        Epub2Courseware,
        EPub3,
        Epub3Book,
        Epub3Courseware,
        epubAnimation,
        ePubPrepareLog,
        Essay,
        ExaminationClassResult,
        ExamQuestion,
        ExamReport,
        ExcerciseReview,
        Exchange,
        Exercise_AnswerStatistics,
        ExerciseGame_AnswerStatistics,
        ExerciseTask,
        ExternalExamination,
        FAQ_SYSTEM,
        File,
        FileAddthingsAttach,
        FileAddthingsHorizonLineMark,
        FileAddthingsNolinkUrl,
        [EnumNeedDownload(true)]FileNote = TeachPlan,
        FillTask = 167,
        FirstDefault,
        Flash,
        FlashAnswerResource,
        FlashResEXERCISE,
        FlashTool,
        FLATDIAGRAM,
        Flv,
        Folder,
        FormativeTest,
        Formula,
        FRESOURCETYPEHOT_TEACHERWORK,
        Game,
        GameOfGroup,
        GameStudentAnswerView,
        General,
        GeogeBraFlash,
        Geometry,
        GeometryPainting,
        GeoNote,
        GraffitiBook,
        Handwriting,
        HandwritingTextbook,
        Help,
        HomeworkTask,
        Hot,
        Hot160020005050,
        Hot8,
        Hot_AiExam,
        HotControl,
        HotHistory,
        HotPoint,
        HotSmartOrganizePapers,
        HOTTYPE_MACHINETUTOR,
        HOTTYPE_PAPERANSWER,
        HOTTYPE_PAPERPLAYANSWER,
        HOTTYPE_PAPERRESULT,
        HOTTYPE_SAMLPETRAINQUESTION,
        HOTTYPE_STUDENTPAPERRESULT,
        HT_ALL_LIKE,
        HT_GALLERY_RESOURCE,
        HT_PK_RUSH,
        HT_PRACTICE,
        HT_TEST_SURVEY,
        HT_VIDEO_PKCOMPETITION,
        HtExam,
        HtmpFile,
        HtPaperCopyOrHomeWork,
        HyperLink,
        [EnumNeedDownload(true)]Image,
        ImageFussionProduct,
        ImageResult,
        ImprotResource,
        InkImageFile,
        InkImageFileNew,
        Interaction,
        IShow,
        JavaScript,
        Judge,
        JuShouKe,
        learnTask,
        Lession,
        LessonFormat,
        LessonPlan,
        LevelTeachSet,
        link,
        ListeningTask,
        [EnumNeedDownload(false)]LiveClassroom = MicroCourse,
        LiveCourseExeciseAnswer = 235,
        LOCAL_PAPER_REPORT,
        LOCALINTERNETHOT,
        LookState,
        MarkingScheme,
        MATERIAL,
        Mathematics,
        [EnumNeedDownload(false)]Microtopic = MicroCourse,
        MicroudyMcc = 243,
        MindManager_NF_File,
        MindMapResult,
        ModifyGameExercise,
        ModifyTestPaper,
        MultiAnswerRatioResult,
        MyResource,
        NativeMarket,
        [EnumNeedDownload(false), EnumNeedQueryDetails(true)]NetResRef = OnlineResource,
        NewApp = 252,
        NewRollExeWin,
        NewWizardBook,
        Normal,
        NormalBook,
        Note,
        NoType,
        ObjectivityResult,
        OneKeyExplain,
        OnlineExam,
        OnlineExaminate,
        OnlineResx,
        OnlyPicture,
        OpenApp,
        OpenExUrl,
        OpenFile,
        OpenProjection,
        OpenProjectionResource,
        OpenTest,
        Other,
        Outdatedcoursetask,
        Packages,
        Packet,
        Pagequestioninfo,
        PageTurn,
        PageTurn_Doulbe,
        Paper_AnswerDetail,
        PAPER_REPORT,
        Paper_StudentStatistics,
        PAPER_SUMMARY_ANALYSIS,
        PaperAnalysis,
        PaperComparison,
        PaperCreateTopic,
        PAPERDETAIL,
        PAPERDISTINGUISH,
        PaperExamination,
        paperlookbackanalyze,
        PaperTest,
        Parse,
        Phonetic,
        PhotoFromUser,
        PicBig,
        PicBookTask,
        Picture,
        PL,
        PlayOfflineResource,
        POINT,
        PointRead,
        Ppt,
        PptCourseware,
        PPT编辑工具,
        Prepare,
        [EnumNeedDownload(false)]PrepareLesson = PreLesson,
        PrepareLessonResourceChoice = 305,
        Preview,
        PreviewDialog,
        PrivatePictureBook,
        [EnumNeedDownload(false), EnumNeedQueryDetails(true)]ProgramOutput = GameExercise,
        PROJECT_COLLECT = 310,
        PROJECT_EXERCIESE,
        PROJECT_EXERCISEGROUP,
        PROJECT_HANDSUP,
        PROJECT_HOMEWORK,
        PROJECT_INTERACTEXERCISE,
        PROJECT_LIVE,
        PROJECT_LIVERECORD,
        PROJECT_MICROTEACH,
        PROJECT_MINDMAP,
        PROJECT_ONLINERSC,
        PROJECT_ONLINERSCPICTURE,
        PROJECT_OTHER,
        PROJECT_PHOTOPROJECTION,
        PROJECT_PICTURE,
        PROJECT_PUTLESSON,
        PROJECT_TEMPVIDEOLESSON,
        PROJECT_VIDEO,
        PROJECT_XMPPRESOURCE,
        ProjectionConfig,
        ProjectionMain,
        ProjectionView,
        ProjectPpt,
        ProvateEssay,
        ProvatePoem,
        PublishQuestionContent,
        Push,
        PushStatus,
        QUESTION_LIBRARY_VIDEO_ANALYSIS,
        QuestionFile,
        QuestionReview,
        Quiz,
        RadioTask,
        ReadTextbook,
        Reaource_NF_WorksFile,
        Record,
        Regular,
        [EnumNeedDownload(true),EnumNeedQueryDetails(true)]Report = FormulaEditor,
        ResAnswerRatio = 348,
        Resource_Homework,
        Resource_Topic,
        Resource_Topic_Old,
        ResourceGeneral,
        ResourceImage,
        ResourceLibrary,
        ResourceManager,
        ResourceMindMap,
        Resources_LessonCenter_TeachResource,
        Resources_LocalResource_PicturePlayer,
        ResourceScanCapture,
        ResourcesResultPaper,
        ResourceTextParagraph,
        ResourceTypeJuan,
        ResourceTypePaper,
        ResultResourceAnalysis,
        REVISE,
        RollCall,
        SamrtExamReport,
        SchoolTeachingResource,
        Seam_AnswerStatistics,
        SendCourseWareToSingleStudent,
        SendVote,
        SettingMenu,
        SingleProjection,
        SingleWork,
        SmartPaper,
        [EnumNeedDownload(false)]SpecialObject = Vote,
        Start = 377,
        StudentAnswerView,
        StudentFile,
        StudentHomework,
        StudentRatio,
        StudentText,
        StudyBook,
        StudyCard,
        StuResultRatioTask,
        Subject,
        SUBJECT_RACE,
        Subjective,
        Swf,
        SwitchTryReadBook,
        [EnumNeedDownload(false), EnumNeedQueryDetails(true)]Task = OnlineResource,
        TaskPublishResourceContractStuHomeAnswer = 392,
        TBGTask,
        TeachActivityClassRoomActivity,
        TeachActivityHomeWork,
        TeachActivityLearningBeforeView,
        TeachClassPrepareResourceContractStudentStuAnswer,
        TeacherMultimedia,
        TeacherSoftware,
        TeachPlanResourceContractStuStuAnswer,
        TeachResourceContractPersonalScoringStudentStuAnswer,
        TeachResourceContractPushBackStudentAnswer,
        [EnumNeedDownload(false)]TeachTree = TopicGroup,
        [EnumNeedDownload(false)]Template = PreLesson,
        Test = 405,
        TestPaperTask,
        Text,
        TEXTBOOK,
        TextbookChange,
        ToolBarButton,
        ToolBarNative,
        Topic,
        TopicDetail,
        TypeFile,
        TypeImage,
        TypeTimu,
        Undefined,
        UnitTest,
        Unknown,
        UnknownResourceType,
        User,
        VideMiniQuizStartWin,
        [EnumNeedDownload(true)]Video,
        VideoFile,
        VivaTask,
        VR,
        Watermark,
        WB编辑工具,
        Web,
        WebContent,
        WhiteXSourceFile,
        Wizard2Book,
        WizardBook,
        WordHot,
        WORDPROCESSINGFILE_03,
        WORKRATIO,
        Works,
        WorksLibrary_View,
        WorksLibrary_Works_Evaluate_View,
        WorksLibrary_Works_Ranking_View,
        WPS,
        ZipPackage,
        任务记录,
        公共课教师预习包,
        关联课件包,
        在线浏览,
        在线网站,
        在线考试,
        微课推送,
        微课资源,
        教学实训,
        更多自定义资源拖出,
        特色资源,
        科学实验,
        统考卷,
        课件包附件,
        课前学习,
        课程记录简报,
        资源包,
        音视频,
        题目拖出,
        高考热点,
    }
}
