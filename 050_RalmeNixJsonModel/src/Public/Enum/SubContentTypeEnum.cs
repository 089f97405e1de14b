/*
 * Lists sub content types. The first 22 members carry codes, mostly five- or six-digit numbers;
 * those from AddCourseware onward carry none. MicroCourse is listed first, so it, not None, has
 * value 0 and is what an unset field holds.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Public.Enum
{
    /// <summary>
    /// BookHotList and StorageResourceList use their own names as codes instead of numbers. Their
    /// values are 19 and 20.
    /// </summary>
    public enum SubContentTypeEnum
    {
        // 微课
        [EnumDescription("60009")]
        MicroCourse,

        /// <summary>
        /// 空
        /// </summary>
        [EnumDescription("")]
        None,
        // 投票 40014
        [EnumDescription("40014")]
        Vote,
        // 习题 60002
        [EnumDescription("60002")]
        TestPaper,
        // 预习资料 60003
        [EnumDescription("60003")]
        PreLesson,
        // 资源 20001
        [EnumDescription("20001")]
        Resource,
        // ppt预习 20002
        [EnumDescription("20002")]
        PptPreLog,
        // epub预习 20003
        [EnumDescription("20003")]
        EpubPreLog,
        // epub3预习 20004
        [EnumDescription("20004")]
        Epub3PreLog,
        // 空预习 20005
        [EnumDescription("20005")]
        NonePreLog,
        // 教案 50006
        [EnumDescription("50006")]
        TeachPlan,
        // 试题集  40013
        [EnumDescription("40013")]
        TopicGroup,
        //公式 70001
        [EnumDescription("70001")]
        FormulaEditor,
        //几何画板 70002
        [EnumDescription("70002")]
        GeoPanel,
        //思维导图 70003
        [EnumDescription("70003")]
        MindMap,
        //游戏习题 110001
        [EnumDescription("110001")]
        GameExercise,
        //习题 60001
        [EnumDescription("60001")]
        Question,
        //课本 10001
        [EnumDescription("10001")]
        Book,
        //单个在线资源 40019
        [EnumDescription("40019")]
        OnlineResource,
        //在线资源列表
        [EnumDescription("BookHotList")]
        BookHotList,
        //存储资源列表
        [EnumDescription("StorageResourceList")]
        StorageResourceList,
        /// <summary>
        /// _20009 has value 21 and is the last member that carries a code.
        /// </summary>
        [EnumDescription("20009")]
        _20009,
        /// <summary>
        /// The remaining members hold only implicit values, from AddCourseware at 22 to 单元备课笔记 at
        /// 88. Adding a member anywhere but the end shifts the value of every member after it,
        /// which changes any stored integer.
        /// </summary>
        AddCourseware,
        animation,
        BookLogo_Mobile,
        CC,
        CCS,
        CHANGLING,
        ChapterExam,
        ClassRoomActive,
        COURSEWARE,
        courseware_studio,
        CoverImage,
        DC,
        DISCUSSION,
        document,
        elearing,
        EXAM_TEMPLATE,
        EXERCISE,
        FILE,
        Game,
        gameJson,
        H5Lesson,
        homeExercise,
        ImageBook,
        interactive,
        knowledge,
        LESSON,
        LESSONPLAN,
        LIVE,
        Media,
        NATIVERESOURCE,
        NETWORKRESOURCE,
        NONCHANGLING,
        OthersQuestion,
        Paper,
        personalPaper,
        picture_book,
        plan,
        PNG,
        POST_FLIGHT,
        PPT,
        PRACTICE,
        PRE_FLIGHT,
        PreparelogPPT,
        QT,
        QTS,
        quesfileaudio,
        QW,
        roleAndEffect,
        S3DMESSAGECONTENT,
        SmartPaper,
        Teaching,
        TEACHINGMATERIAL,
        TEACHINGPLAN,
        TEACHMATERIAL,
        tellingNote,
        templet,
        TXT,
        UserQuestion,
        vedio_general,
        vedio_live,
        videoInDesk,
        VIDEOREVIEW,
        VIGOR,
        voiceInDesk,
        web,
        WorksPackage,
        单元备课笔记
    }
}
