/*
 * Identifies the kind of resource or task a hot type refers to, the value stored in
 * ResourceContractAttribute.TypeHot. EnumNeedDownload and EnumNeedQueryDetails on a member flag
 * whether that kind needs a download and a details query; members without them carry no flag.
 * Values 0 to 82 come from declaration order. After that, explicit numbers mostly equal the line's
 * position in the list, alias lines counted, and aliases reuse another member's value, so many
 * names share one value.
 */
using MelroRex.LaunchUtils;

namespace AddinService.Enum.Resource
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum HotType
    {
        /// <summary>
        /// None is the zero member and has no attributes. It is what TypeHot holds after the
        /// parameterless ResourceContractAttribute constructor, and what any unset field holds.
        /// From here each member is one more than the previous, ending with WorksText = 82.
        /// ProjectionStudents is the only member in this block with an EnumDescription, and it
        /// matches its name.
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
        [EnumNeedDownload(true), EnumNeedQueryDetails(true)]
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
        [EnumNeedDownload(false), EnumNeedQueryDetails(true)]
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
        /// <summary>
        /// AddPublishQuestion = 83 continues directly after WorksText, which is implicitly 82.
        /// Adding or removing a member in the implicit block above shifts the value of every member
        /// below the change. An insertion would also give WorksText the value 83, the same as this
        /// member.
        /// </summary>
        AddPublishQuestion = 83,
        /// <summary>
        /// Ainori, AL_SCRIPT, AL_VOTE_TASK and AL_VSTUDIO are aliases whose values are TestPaper 4,
        /// GameExercise 27, TeachResultVote 19 and Courseware 126. Here the four alias lines also
        /// count in the numbering, which is why Animation after them is 88.
        /// </summary>
        Ainori = TestPaper,
        AL_SCRIPT = GameExercise,
        AL_VOTE_TASK = TeachResultVote,
        /// <summary>
        /// Courseware is declared further down, at 126. C# resolves enum member references
        /// regardless of declaration order as long as they form no cycle. Auxiliary_question to
        /// StudentFile (379), CourseRecordExercises to HtPaperCopyOrHomeWork (214) and Packet to
        /// ResourceLibrary (354) rely on the same.
        /// </summary>
        AL_VSTUDIO = Courseware,
        /// <summary>
        /// Seven members with a number of their own carry their own flags: Animation, Document,
        /// ExamQuestion, HtPaperCopyOrHomeWork, Image, Mindmap and Video. The other explicitly
        /// numbered members carry none.
        /// </summary>
        [EnumNeedDownload(true)]Animation = 88,
        Answer = PrepareLessonPaperStudentResult,
        AnswerDetails = 90,
        AnswerGameResult = GameExerciseStudentResult,
        AnswerResource = Courseware,
        AnswerResult = 93,
        AntiStudentProjection = NoSubmitProjection,
        App = 95,
        Area = 96,
        AtTaskPreviewTopic = AddAttach,
        /// <summary>
        /// HotType has its own Audio, 98, separate from FormatType.Audio; ResourceGeneral = Audio
        /// further down resolves to this 98.
        /// </summary>
        Audio = 98,
        AudioEdit = 99,
        AudioFile = 100,
        AudioRecord = 101,
        Auxiliary_question = StudentFile,
        /// <summary>
        /// An attribute on an alias belongs to that name, not to the value. BackupData repeats
        /// MindMap's EnumNeedDownload(true), as BackupFile does for GeoPanel, CourseResource for
        /// Book and FileNote for TeachPlan, so both names of each value give the same answer.
        /// </summary>
        [EnumNeedDownload(true)]BackupData = MindMap,
        [EnumNeedDownload(true)]BackupFile = GeoPanel,
        BookOfMasterResult = 105,
        BookTeachSet = 106,
        ChineseRecordColorNote = 107,
        Class = QuestionStudentAnswerDetailResult,
        ClassWorkAwardRank = WorksRanking,
        /// <summary>
        /// CloudFile resolves to Resource, 3, which has both flags true. CloudFile, ImprotResource,
        /// TypeFile and WebContent share 3 without flags of their own.
        /// </summary>
        CloudFile = Resource,
        Common = 111,
        Common_File = AddAttach,
        Config = 113,
        ConnectPpt = Courseware,
        Course = MindMap,
        COURSE_PLAN = Courseware,
        CoursePackage = 117,
        CourseRecordExercises = HtPaperCopyOrHomeWork,
        CourseRecordMicro = 119,
        CourseRecordPage = 120,
        CourseRecordQuestion = HtPaperCopyOrHomeWork,
        CourseRecordSolution = 122,
        CourseRecordStudycard = 123,
        CourseRecordTestpaper = 124,
        [EnumNeedDownload(true)]CourseResource = Book,
        /// <summary>
        /// Courseware has its own number and is the target of many aliases declared before and
        /// after it, such as AL_VSTUDIO, ConnectPpt, LessonPlan and 在线考试; all of them resolve to
        /// 126.
        /// </summary>
        Courseware = 126,
        CreateTestPaper = 127,
        CreateTopic = QuestionConvertTopic,
        CurrentAnswer = 129,
        CustomerCourseware = 130,
        DANG = 131,
        DefaultHot = 132,
        DistinctResource = WorksLibrary,
        Diy = 134,
        Doc = 135,
        [EnumNeedDownload(true)]Document = 136,
        DoHomework = 137,
        Download = 138,
        EBOOK = 139,
        EditOffline = 140,
        EditOnline = 141,
        EditResourceRelease = 142,
        EduResource = AddAttach,
        EPUB = 144,
        Epub2Courseware = 145,
        /// <summary>
        /// EPub3 and Epub3Book resolve to Epub3PreLog, 12, while Epub3Courseware next to them has
        /// its own 148. EPUB above is a separate 144, and epubAnimation and ePubPrepareLog resolve
        /// to EpubPreLog, 11.
        /// </summary>
        EPub3 = Epub3PreLog,
        Epub3Book = Epub3PreLog,
        Epub3Courseware = 148,
        epubAnimation = EpubPreLog,
        ePubPrepareLog = EpubPreLog,
        Essay = CreateTestPaper,
        ExaminationClassResult = 152,
        [EnumNeedDownload(true)]ExamQuestion = 153, // 024 MindMapReadOnlyViewModel opens it as a mind map: the server sends a mind map under it
        ExamReport = 154,
        ExcerciseReview = 155,
        Exchange = 156,
        Exercise_AnswerStatistics = 157,
        ExerciseGame_AnswerStatistics = GameExerciseStudentResult,
        ExerciseTask = 159,
        ExternalExamination = Courseware,
        FAQ_SYSTEM = 161,
        File = 162,
        FileAddthingsAttach = AddAttach,
        FileAddthingsHorizonLineMark = 164,
        FileAddthingsNolinkUrl = 165,
        [EnumNeedDownload(true)]FileNote = TeachPlan,
        FillTask = 167,
        FirstDefault = 168,
        Flash = Courseware,
        FlashAnswerResource = Courseware,
        FlashResEXERCISE = CreateTestPaper,
        FlashTool = 172,
        FLATDIAGRAM = 173,
        Flv = 174,
        Folder = 175,
        FormativeTest = QuestionStudentAnswerDetailResult,
        Formula = FormulaEditor,
        FRESOURCETYPEHOT_TEACHERWORK = 178,
        Game = GameExercise,
        GameOfGroup = GameExercise,
        GameStudentAnswerView = 181,
        General = 182,
        GeogeBraFlash = 183,
        Geometry = GeoPanel,
        GeometryPainting = GeoPanel,
        GeoNote = GeoPanel,
        GraffitiBook = DefaultNormal,
        Handwriting = HandwrittenRecognition,
        HandwritingTextbook = HandwrittenRecognition,
        Help = 190,
        HomeworkTask = 191,
        Hot = FormulaEditor,
        Hot160020005050 = ComparisonChangeQuetsion,
        Hot8 = WorksRanking,
        Hot_AiExam = 195,
        HotControl = MindMap,
        HotHistory = 197,
        HotPoint = 198,
        HotSmartOrganizePapers = SmartOrganizePaper,
        HOTTYPE_MACHINETUTOR = 200,
        HOTTYPE_PAPERANSWER = 201,
        HOTTYPE_PAPERPLAYANSWER = 202,
        HOTTYPE_PAPERRESULT = 203,
        HOTTYPE_SAMLPETRAINQUESTION = ComparisonChangeQuetsion,
        HOTTYPE_STUDENTPAPERRESULT = PaperStudentResult,
        HT_ALL_LIKE = 206,
        HT_GALLERY_RESOURCE = WorksLibrary,
        HT_PK_RUSH = 208,
        HT_PRACTICE = 209,
        HT_TEST_SURVEY = 210,
        HT_VIDEO_PKCOMPETITION = 211,
        /// <summary>
        /// ExamPaper, 59, has only EnumNeedDownload(false). HtExam shares 59 but carries only
        /// EnumNeedQueryDetails(true), so which flags a lookup sees for 59 depends on which name it
        /// reads.
        /// </summary>
        [EnumNeedQueryDetails(true)]HtExam = ExamPaper,
        HtmpFile = 213,
        /// <summary>
        /// CourseRecordExercises and CourseRecordQuestion refer to this member, 214, without
        /// attributes, so only this name carries EnumNeedQueryDetails(true) for 214.
        /// </summary>
        [EnumNeedQueryDetails(true)]HtPaperCopyOrHomeWork = 214,
        HyperLink = 215,
        [EnumNeedDownload(true)]Image = 216,
        ImageFussionProduct = 217,
        ImageResult = 218,
        ImprotResource = Resource,
        InkImageFile = 220,
        InkImageFileNew = 221,
        Interaction = 222,
        IShow = 223,
        JavaScript = OnlineResource,
        Judge = TeachResultSamrtExam,
        JuShouKe = 226,
        learnTask = 227,
        Lession = 228,
        LessonFormat = 229,
        LessonPlan = Courseware,
        LevelTeachSet = 231,
        link = 232,
        ListeningTask = 233,
        /// <summary>
        /// LiveClassroom here and Microtopic below both resolve to MicroCourse, 66, and repeat its
        /// EnumNeedDownload(false). PROJECT_MICROTEACH also resolves to 66, with no flags.
        /// </summary>
        [EnumNeedDownload(false)]LiveClassroom = MicroCourse,
        LiveCourseExeciseAnswer = 235,
        LOCAL_PAPER_REPORT = 236,
        LOCALINTERNETHOT = OnlineResource,
        LookState = 238,
        MarkingScheme = 239,
        MATERIAL = 240,
        /// <summary>
        /// Mathematics is an alias of Config, 113, and is unrelated to SubjectType.Mathematics,
        /// which is 2.
        /// </summary>
        Mathematics = Config,
        [EnumNeedDownload(false)]Microtopic = MicroCourse,
        MicroudyMcc = 243,
        MindManager_NF_File = MindMap,
        MindMapResult = MindMap,
        /// <summary>
        /// Mindmap differs from MindMap (25) only in letter case, so name matching must be
        /// case-sensitive to reach 463. Its value does not follow the position rule:
        /// ModifyGameExercise below is still 246, and 463 is one above 高考热点 = 462.
        /// </summary>
        [EnumNeedDownload(true), EnumNeedQueryDetails(true)]Mindmap = 463, // a saved mind map opened by its id (037's "4" record): 024 MindMapDetials asks it
        ModifyGameExercise = 246,
        ModifyTestPaper = 247,
        /// <summary>
        /// MultiAnswerRatioResult resolves to StudentAnswerCompareLibrary, 60.
        /// PrepareLessonResourceChoice, QuestionReview, ResAnswerRatio, ResultResourceAnalysis,
        /// StudentRatio, StuResultRatioTask and WORKRATIO do too, and none of them adds flags.
        /// </summary>
        MultiAnswerRatioResult = StudentAnswerCompareLibrary,
        MyResource = 249,
        NativeMarket = 250,
        /// <summary>
        /// NetResRef, like Task further down, resolves to OnlineResource, 55, and repeats its pair
        /// EnumNeedDownload(false) and EnumNeedQueryDetails(true). JavaScript, LOCALINTERNETHOT,
        /// OnlineResx, PROJECT_ONLINERSC and Unknown share 55 without flags.
        /// </summary>
        [EnumNeedDownload(false), EnumNeedQueryDetails(true)]NetResRef = OnlineResource,
        NewApp = 252,
        NewRollExeWin = 253,
        NewWizardBook = Epub3PreLog,
        Normal = 255,
        NormalBook = EpubPreLog,
        Note = 257,
        NoType = 258,
        ObjectivityResult = QuestionStudentAnswerDetailResult,
        OneKeyExplain = 260,
        OnlineExam = 261,
        OnlineExaminate = Courseware,
        OnlineResx = OnlineResource,
        OnlyPicture = ImageResult,
        OpenApp = 265,
        OpenExUrl = 266,
        OpenFile = 267,
        OpenProjection = Projection,
        OpenProjectionResource = 269,
        OpenTest = 270,
        Other = 271,
        Outdatedcoursetask = StudentAnswerCompare,
        Packages = AddAttach,
        Packet = ResourceLibrary,
        Pagequestioninfo = 275,
        PageTurn = 276,
        PageTurn_Doulbe = 277,
        Paper_AnswerDetail = PaperStudentResult,
        PAPER_REPORT = 279,
        Paper_StudentStatistics = StudentAnswerStatics,
        PAPER_SUMMARY_ANALYSIS = 281,
        PaperAnalysis = GameExercise,
        PaperComparison = StudentAnswerCompare,
        PaperCreateTopic = QuestionConvertTopic,
        PAPERDETAIL = PaperStudentResult,
        PAPERDISTINGUISH = StudentAnswerCompare,
        PaperExamination = Courseware,
        paperlookbackanalyze = StudentAnswerStatics,
        PaperTest = GameExercise,
        Parse = 290,
        Phonetic = 291,
        PhotoFromUser = 292,
        PicBig = 293,
        PicBookTask = 294,
        /// <summary>
        /// HotType keeps separate values for Image 216, ImageResult 218 and Picture 295.
        /// PROJECT_PICTURE resolves to Image, and OnlyPicture to ImageResult.
        /// </summary>
        Picture = 295,
        PL = GameExercise,
        PlayOfflineResource = 297,
        POINT = 298,
        PointRead = 299,
        /// <summary>
        /// Ppt resolves to PptPreLog, 13, which has EnumNeedDownload(true); the Ppt name itself
        /// carries no flag.
        /// </summary>
        Ppt = PptPreLog,
        PptCourseware = 301,
        PPT编辑工具 = 302,
        Prepare = Courseware,
        /// <summary>
        /// PrepareLesson and Template resolve to PreLesson, 10, and repeat its
        /// EnumNeedDownload(false); Preview also resolves to 10, with no flags.
        /// </summary>
        [EnumNeedDownload(false)]PrepareLesson = PreLesson,
        PrepareLessonResourceChoice = StudentAnswerCompareLibrary,
        Preview = PreLesson,
        PreviewDialog = 307,
        PrivatePictureBook = 308,
        /// <summary>
        /// ProgramOutput repeats GameExercise's flags for 27. Many other names share 27 without
        /// flags, among them AL_SCRIPT, Game, PaperTest, Test and 科学实验, so Enum.ToString on 27 may
        /// return any of them.
        /// </summary>
        [EnumNeedDownload(false), EnumNeedQueryDetails(true)]ProgramOutput = GameExercise,
        PROJECT_COLLECT = 310,
        PROJECT_EXERCIESE = Courseware,
        PROJECT_EXERCISEGROUP = TopicGroup,
        PROJECT_HANDSUP = 313,
        PROJECT_HOMEWORK = 314,
        PROJECT_INTERACTEXERCISE = GameExercise,
        PROJECT_LIVE = 316,
        PROJECT_LIVERECORD = 317,
        PROJECT_MICROTEACH = MicroCourse,
        PROJECT_MINDMAP = MindMap,
        PROJECT_ONLINERSC = OnlineResource,
        PROJECT_ONLINERSCPICTURE = 321,
        PROJECT_OTHER = 322,
        PROJECT_PHOTOPROJECTION = PhotoProjection,
        PROJECT_PICTURE = Image,
        PROJECT_PUTLESSON = 325,
        PROJECT_TEMPVIDEOLESSON = 326,
        PROJECT_VIDEO = Video,
        PROJECT_XMPPRESOURCE = 328,
        ProjectionConfig = Projection,
        ProjectionMain = 330,
        ProjectionView = Projection,
        ProjectPpt = Courseware,
        ProvateEssay = 333,
        ProvatePoem = 334,
        /// <summary>
        /// PublishQuestionContent aliases a member with its own number, AddPublishQuestion = 83, as
        /// WhiteXSourceFile below does with FileAddthingsNolinkUrl = 165.
        /// </summary>
        PublishQuestionContent = AddPublishQuestion,
        Push = PushList,
        PushStatus = PushInfo,
        QUESTION_LIBRARY_VIDEO_ANALYSIS = 338,
        QuestionFile = 339,
        QuestionReview = StudentAnswerCompareLibrary,
        Quiz = 341,
        RadioTask = 342,
        ReadTextbook = AddAttach,
        Reaource_NF_WorksFile = 344,
        Record = 345,
        Regular = Vote,
        /// <summary>
        /// Report resolves to FormulaEditor, 20, and repeats its two true flags; Hot and Formula
        /// share 20 without flags.
        /// </summary>
        [EnumNeedDownload(true),EnumNeedQueryDetails(true)]Report = FormulaEditor,
        ResAnswerRatio = StudentAnswerCompareLibrary,
        Resource_Homework = 349,
        Resource_Topic = 350,
        Resource_Topic_Old = 351,
        ResourceGeneral = Audio,
        ResourceImage = 353,
        ResourceLibrary = 354,
        ResourceManager = WorksEvaluate,
        ResourceMindMap = MindMap,
        Resources_LessonCenter_TeachResource = ResourceForTeach,
        Resources_LocalResource_PicturePlayer = 358,
        ResourceScanCapture = ScanCapture,
        ResourcesResultPaper = 360,
        ResourceTextParagraph = 361,
        ResourceTypeJuan = 362,
        ResourceTypePaper = 363,
        ResultResourceAnalysis = StudentAnswerCompareLibrary,
        REVISE = Video,
        RollCall = TeachResultVote,
        SamrtExamReport = 367,
        SchoolTeachingResource = 368,
        Seam_AnswerStatistics = 369,
        SendCourseWareToSingleStudent = 370,
        SendVote = Vote,
        /// <summary>
        /// SettingMenu and ToolBarButton resolve to ToolBarConfig, 46. Apart from None,
        /// ToolBarConfig is the only member from 0 to 82 without an EnumNeedDownload flag.
        /// </summary>
        SettingMenu = ToolBarConfig,
        SingleProjection = 373,
        SingleWork = 374,
        SmartPaper = SmartOrganizePaper,
        /// <summary>
        /// SpecialObject repeats Vote's EnumNeedDownload(false) for 6; Regular and SendVote share 6
        /// without flags.
        /// </summary>
        [EnumNeedDownload(false)]SpecialObject = Vote,
        Start = 377,
        StudentAnswerView = StudentAnswerStatics,
        StudentFile = 379,
        StudentHomework = 380,
        StudentRatio = StudentAnswerCompareLibrary,
        StudentText = 382,
        StudyBook = 383,
        StudyCard = 384,
        StuResultRatioTask = StudentAnswerCompareLibrary,
        Subject = 386,
        SUBJECT_RACE = GameExercise,
        Subjective = 388,
        Swf = 389,
        SwitchTryReadBook = 390,
        [EnumNeedDownload(false), EnumNeedQueryDetails(true)]Task = OnlineResource,
        TaskPublishResourceContractStuHomeAnswer = 392,
        TBGTask = 393,
        TeachActivityClassRoomActivity = ClassRoomActivity,
        TeachActivityHomeWork = HomeWorkActivity,
        TeachActivityLearningBeforeView = LearningBefore,
        TeachClassPrepareResourceContractStudentStuAnswer = 397,
        TeacherMultimedia = PicBig,
        TeacherSoftware = GeoPanel,
        TeachPlanResourceContractStuStuAnswer = 400,
        TeachResourceContractPersonalScoringStudentStuAnswer = 401,
        TeachResourceContractPushBackStudentAnswer = 402,
        /// <summary>
        /// TeachTree repeats TopicGroup's EnumNeedDownload(false) for 18; PROJECT_EXERCISEGROUP
        /// shares 18 without flags.
        /// </summary>
        [EnumNeedDownload(false)]TeachTree = TopicGroup,
        [EnumNeedDownload(false)]Template = PreLesson,
        Test = GameExercise,
        TestPaperTask = 406,
        Text = 407,
        TEXTBOOK = 408,
        TextbookChange = SwitchBookCatalog,
        ToolBarButton = ToolBarConfig,
        ToolBarNative = 411,
        /// <summary>
        /// Topic resolves to AddAttach, 54, whose flags are both false; TopicDetail below has its
        /// own 413.
        /// </summary>
        Topic = AddAttach,
        TopicDetail = 413,
        TypeFile = Resource,
        TypeImage = 415,
        TypeTimu = 416,
        Undefined = 417,
        UnitTest = Courseware,
        /// <summary>
        /// Unknown resolves to OnlineResource, 55, while Undefined above and UnknownResourceType
        /// below have numbers of their own, 417 and 420.
        /// </summary>
        Unknown = OnlineResource,
        UnknownResourceType = 420,
        User = 421,
        VideMiniQuizStartWin = 422,
        /// <summary>
        /// Video has its own value, 423, and EnumNeedDownload(true); PROJECT_VIDEO and REVISE above
        /// refer to it.
        /// </summary>
        [EnumNeedDownload(true)]Video = 423,
        VideoFile = 424,
        VivaTask = 425,
        VR = 426,
        Watermark = 427,
        WB编辑工具 = 428,
        Web = 429,
        WebContent = Resource,
        WhiteXSourceFile = FileAddthingsNolinkUrl,
        Wizard2Book = DefaultNormal,
        WizardBook = SwitchBookCatalog,
        WordHot = 434,
        WORDPROCESSINGFILE_03 = 435,
        WORKRATIO = StudentAnswerCompareLibrary,
        Works = 437,
        WorksLibrary_View = WorksLibrary,
        WorksLibrary_Works_Evaluate_View = WorksEvaluate,
        WorksLibrary_Works_Ranking_View = WorksRanking,
        WPS = 441,
        ZipPackage = 442,
        /// <summary>
        /// Chinese-named members are ordinary C# identifiers. 任务记录 resolves to PushList (35) like
        /// Push, and 作业 resolves to HomeWorkActivity (75) like TeachActivityHomeWork.
        /// </summary>
        任务记录 = PushList,
        作业 = HomeWorkActivity,
        公共课教师预习包 = 444,
        关联课件包 = 445,
        在线浏览 = 446,
        在线网站 = 447,
        在线考试 = Courseware,
        备课 = TestPaper,
        微课推送 = 449,
        微课资源 = WebResource,
        教学实训 = Courseware,
        更多自定义资源拖出 = StudentAnswerCompare,
        特色资源 = 453,
        科学实验 = GameExercise,
        统考卷 = 455,
        课件包附件 = 456,
        课前学习 = LearningBefore,
        课堂活动 = ClassRoomActivity,
        课程记录简报 = 458,
        资源包 = 459,
        音视频 = AddAttach,
        题目拖出 = ComparisonChangeQuetsion,
        /// <summary>
        /// 高考热点 = 462 is the last line; apart from Mindmap's 463 it is the highest value in the
        /// enum.
        /// </summary>
        高考热点 = 462,
    }
}
