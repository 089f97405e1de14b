/*
 * Lists teaching task types from 1 to 87, each with a Chinese label in EnumDescription and an
 * English one in EnglishEnumDescription. The first twelve have translated labels. Each later
 * member either carries its own identifier in both attributes or aliases an earlier member and
 * copies that member's labels. Because an alias takes its target's value, the number it would hold
 * in the sequence goes unnamed. None is 1, so 0, the default of a fresh field, matches no member.
 */
using System;
using MelroRex.LaunchUtils;

namespace AddinService.Enum.TeachTask
{
    /// <summary>
    /// 任务类型
    /// </summary>
    public enum TeachTaskType
    {
        /// <summary>
        /// 无
        /// </summary>
        [EnglishEnumDescription("")]
        [EnumDescription("")]
        None=1,
        /// <summary>
        /// 所有
        /// </summary>
        [EnglishEnumDescription("")]
        [EnumDescription("")]
        All=2,
        /// <summary>
        /// 预习
        /// </summary>
        [EnumDescription("预习")]
        [EnglishEnumDescription("Preview")]
        PrepareLesson=3,
        /// <summary>
        /// 资源
        /// </summary>
        [EnumDescription("资源")]
        [EnglishEnumDescription("Resource")]
        Resource=4,
        /// <summary>
        /// 微课
        /// </summary>
        [EnumDescription("微课")]
        [EnglishEnumDescription("MicroCurriclum")]
        MicroCurriclum =5,
        /// <summary>
        /// 考试
        /// </summary>
        [EnumDescription("测试")]
        [EnglishEnumDescription("Examination")]
        Examination=6,
        /// <summary>
        /// 投票
        /// </summary>
        [EnumDescription("投票")]
        [EnglishEnumDescription("Vote")]
        Vote=7,
        /// <summary>
        /// 讨论
        /// </summary>
        [EnumDescription("讨论")]
        [EnglishEnumDescription("Topic")]
        Topic=8,
        /// <summary>
        /// 作品
        /// </summary>
        [EnumDescription("作品")]
        [EnglishEnumDescription("Production")]
        Production=9,
        /// <summary>
        /// 思维导图
        /// </summary>
        [EnumDescription("思维导图")]
        [EnglishEnumDescription("MindMap")]
        MindMap=10,
        /// <summary>
        /// 几何画板
        /// </summary>
        [EnumDescription("几何画板")]
        [EnglishEnumDescription("GeoPanel")]
        GeoPanel=11,
        /// <summary>
        /// 其他
        /// </summary>
        [EnumDescription("其他")]
        [EnglishEnumDescription("Other")]
        Other=12,
        /// <summary>
        /// From here each non-alias member's labels are its own identifier, identical in both
        /// languages.
        /// </summary>
        [EnumDescription("ActionModule")]
        [EnglishEnumDescription("ActionModule")]
        ActionModule = 13,
        [EnumDescription("ALLIANCE_LEARNING")]
        [EnglishEnumDescription("ALLIANCE_LEARNING")]
        ALLIANCE_LEARNING = 14,
        [EnumDescription("AnnexTask")]
        [EnglishEnumDescription("AnnexTask")]
        AnnexTask = 15,
        [EnumDescription("Answer")]
        [EnglishEnumDescription("Answer")]
        Answer = 16,
        [EnumDescription("ARGUMENT")]
        [EnglishEnumDescription("ARGUMENT")]
        ARGUMENT = 17,
        [EnumDescription("BlackboardModule")]
        [EnglishEnumDescription("BlackboardModule")]
        BlackboardModule = 18,
        [EnumDescription("BrowserModule")]
        [EnglishEnumDescription("BrowserModule")]
        BrowserModule = 19,
        [EnumDescription("CaptureModule")]
        [EnglishEnumDescription("CaptureModule")]
        CaptureModule = 20,
        [EnumDescription("CardTask")]
        [EnglishEnumDescription("CardTask")]
        CardTask = 21,
        [EnumDescription("ClassroomExercise")]
        [EnglishEnumDescription("ClassroomExercise")]
        ClassroomExercise = 22,
        /// <summary>
        /// ClassTemplate is MindMap's 10, not 23, and repeats MindMap's labels; 23 has no name.
        /// Enum.ToString on 10 may return either name, but the label found under both is the same.
        /// </summary>
        [EnumDescription("思维导图")]
        [EnglishEnumDescription("MindMap")]
        ClassTemplate = MindMap,
        [EnumDescription("ClassWorkModule")]
        [EnglishEnumDescription("ClassWorkModule")]
        ClassWorkModule = 24,
        /// <summary>
        /// Course here is 25, unrelated to TeachTaskPart.Course.
        /// </summary>
        [EnumDescription("Course")]
        [EnglishEnumDescription("Course")]
        Course = 25,
        [EnumDescription("Discuss")]
        [EnglishEnumDescription("Discuss")]
        Discuss = 26,
        [EnumDescription("Do")]
        [EnglishEnumDescription("Do")]
        Do = 27,
        [EnumDescription("Exercise")]
        [EnglishEnumDescription("Exercise")]
        Exercise = 28,
        [EnumDescription("Favorites")]
        [EnglishEnumDescription("Favorites")]
        Favorites = 29,
        [EnumDescription("FileModule")]
        [EnglishEnumDescription("FileModule")]
        FileModule = 30,
        [EnumDescription("FOLLOW_READ")]
        [EnglishEnumDescription("FOLLOW_READ")]
        FOLLOW_READ = 31,
        [EnumDescription("FormativeAssessment")]
        [EnglishEnumDescription("FormativeAssessment")]
        FormativeAssessment = 32,
        [EnumDescription("GROUP_DISCUSS")]
        [EnglishEnumDescription("GROUP_DISCUSS")]
        GROUP_DISCUSS = 33,
        [EnumDescription("GROUP_HELP")]
        [EnglishEnumDescription("GROUP_HELP")]
        GROUP_HELP = 34,
        [EnumDescription("GROUP_WORK")]
        [EnglishEnumDescription("GROUP_WORK")]
        GROUP_WORK = 35,
        [EnumDescription("Homework")]
        [EnglishEnumDescription("Homework")]
        Homework = 36,
        [EnumDescription("INQUIRY_BASED_LEARNING")]
        [EnglishEnumDescription("INQUIRY_BASED_LEARNING")]
        INQUIRY_BASED_LEARNING = 37,
        [EnumDescription("Introduction")]
        [EnglishEnumDescription("Introduction")]
        Introduction = 38,
        [EnumDescription("LearningProgram")]
        [EnglishEnumDescription("LearningProgram")]
        LearningProgram = 39,
        [EnumDescription("LEARNNING_CELL")]
        [EnglishEnumDescription("LEARNNING_CELL")]
        LEARNNING_CELL = 40,
        [EnumDescription("LessonPlan")]
        [EnglishEnumDescription("LessonPlan")]
        LessonPlan = 41,
        /// <summary>
        /// Alias of MicroCurriclum (5) with the same labels; 42 goes unnamed.
        /// </summary>
        [EnumDescription("微课")]
        [EnglishEnumDescription("MicroCurriclum")]
        MicroLesson = MicroCurriclum,
        [EnumDescription("NewCourseLecture")]
        [EnglishEnumDescription("NewCourseLecture")]
        NewCourseLecture = 43,
        [EnumDescription("NewCoursePresentation")]
        [EnglishEnumDescription("NewCoursePresentation")]
        NewCoursePresentation = 44,
        [EnumDescription("OMR")]
        [EnglishEnumDescription("OMR")]
        OMR = 45,
        [EnumDescription("PEER_LEARNING")]
        [EnglishEnumDescription("PEER_LEARNING")]
        PEER_LEARNING = 46,
        [EnumDescription("PictureAnswer")]
        [EnglishEnumDescription("PictureAnswer")]
        PictureAnswer = 47,
        [EnumDescription("Practice")]
        [EnglishEnumDescription("Practice")]
        Practice = 48,
        /// <summary>
        /// Alias of PrepareLesson (3), leaving 49 unnamed; the English label matches
        /// PrepareLesson's, which already reads Preview.
        /// </summary>
        [EnumDescription("预习")]
        [EnglishEnumDescription("Preview")]
        Preview = PrepareLesson,
        [EnumDescription("ProgramPractice")]
        [EnglishEnumDescription("ProgramPractice")]
        ProgramPractice = 50,
        [EnumDescription("QA")]
        [EnglishEnumDescription("QA")]
        QA = 51,
        /// <summary>
        /// Alias of Production (9); the next member is also an alias, so 52 and 53 both go unnamed.
        /// </summary>
        [EnumDescription("作品")]
        [EnglishEnumDescription("Production")]
        QAService_DQA = Production,
        /// <summary>
        /// Alias of Topic (8); Subject below also takes 8, so three names share one value.
        /// </summary>
        [EnumDescription("讨论")]
        [EnglishEnumDescription("Topic")]
        QAService_QA = Topic,
        [EnumDescription("RemoteTeachingModule")]
        [EnglishEnumDescription("RemoteTeachingModule")]
        RemoteTeachingModule = 54,
        [EnumDescription("Report")]
        [EnglishEnumDescription("Report")]
        Report = 55,
        [EnumDescription("RESOURCE_CONSTRUCTION")]
        [EnglishEnumDescription("RESOURCE_CONSTRUCTION")]
        RESOURCE_CONSTRUCTION = 56,
        /// <summary>
        /// Alias of Resource (4), leaving 57 unnamed.
        /// </summary>
        [EnumDescription("资源")]
        [EnglishEnumDescription("Resource")]
        ResourceTask = Resource,
        [EnumDescription("SCG")]
        [EnglishEnumDescription("SCG")]
        SCG = 58,
        [EnumDescription("SELF_LEARNING")]
        [EnglishEnumDescription("SELF_LEARNING")]
        SELF_LEARNING = 59,
        [EnumDescription("Shake")]
        [EnglishEnumDescription("Shake")]
        Shake = 60,
        [EnumDescription("SPEECH")]
        [EnglishEnumDescription("SPEECH")]
        SPEECH = 61,
        [EnumDescription("Statistics")]
        [EnglishEnumDescription("Statistics")]
        Statistics = 62,
        [EnumDescription("StudioCardTask")]
        [EnglishEnumDescription("StudioCardTask")]
        StudioCardTask = 63,
        [EnumDescription("StudioReport")]
        [EnglishEnumDescription("StudioReport")]
        StudioReport = 64,
        [EnumDescription("StudioTask")]
        [EnglishEnumDescription("StudioTask")]
        StudioTask = 65,
        /// <summary>
        /// Third name for Topic's value 8, leaving 66 unnamed; it is distinct from Discuss (26) and
        /// TopicDiscussion (83).
        /// </summary>
        [EnumDescription("讨论")]
        [EnglishEnumDescription("Topic")]
        Subject = Topic,
        [EnumDescription("SubjectWork")]
        [EnglishEnumDescription("SubjectWork")]
        SubjectWork = 67,
        [EnumDescription("Task")]
        [EnglishEnumDescription("Task")]
        Task = 68,
        /// <summary>
        /// TEACHCEN_IM through TEACHCEN_WRITE, except TEACHCEN_TEST, alias early members: IM is
        /// PrepareLesson 3, MATERIAL Resource 4, MICROCLASS MicroCurriclum 5, VOTE Vote 7, WEBLINK
        /// Other 12 and WRITE Examination 6. As a result, 69 to 75 other than 72 go unnamed.
        /// </summary>
        [EnumDescription("预习")]
        [EnglishEnumDescription("Preview")]
        TEACHCEN_IM = PrepareLesson,
        [EnumDescription("资源")]
        [EnglishEnumDescription("Resource")]
        TEACHCEN_MATERIAL = Resource,
        [EnumDescription("微课")]
        [EnglishEnumDescription("MicroCurriclum")]
        TEACHCEN_MICROCLASS = MicroCurriclum,
        /// <summary>
        /// Unlike its neighbours, TEACHCEN_TEST has a value of its own, 72, rather than
        /// Examination's 6, and carries its own name as labels.
        /// </summary>
        [EnumDescription("TEACHCEN_TEST")]
        [EnglishEnumDescription("TEACHCEN_TEST")]
        TEACHCEN_TEST = 72,
        [EnumDescription("投票")]
        [EnglishEnumDescription("Vote")]
        TEACHCEN_VOTE = Vote,
        [EnumDescription("其他")]
        [EnglishEnumDescription("Other")]
        TEACHCEN_WEBLINK = Other,
        [EnumDescription("测试")]
        [EnglishEnumDescription("Examination")]
        TEACHCEN_WRITE = Examination,
        [EnumDescription("TeachingActivity")]
        [EnglishEnumDescription("TeachingActivity")]
        TeachingActivity = 76,
        [EnumDescription("TeachingCorrection")]
        [EnglishEnumDescription("TeachingCorrection")]
        TeachingCorrection = 77,
        [EnumDescription("TeachTask")]
        [EnglishEnumDescription("TeachTask")]
        TeachTask = 78,
        /// <summary>
        /// Another alias of Examination (6), so Examination, TEACHCEN_WRITE and Test share 6, and
        /// 79 is unnamed.
        /// </summary>
        [EnumDescription("测试")]
        [EnglishEnumDescription("Examination")]
        Test = Examination,
        [EnumDescription("TimeCountDiscuss")]
        [EnglishEnumDescription("TimeCountDiscuss")]
        TimeCountDiscuss = 80,
        /// <summary>
        /// Alias of GeoPanel (11), leaving 81 unnamed.
        /// </summary>
        [EnumDescription("几何画板")]
        [EnglishEnumDescription("GeoPanel")]
        ToolType_GeoNote = GeoPanel,
        /// <summary>
        /// Alias of MindMap (10), the third name on 10 alongside ClassTemplate, leaving 82 unnamed.
        /// </summary>
        [EnumDescription("思维导图")]
        [EnglishEnumDescription("MindMap")]
        ToolType_Mindmap = MindMap,
        /// <summary>
        /// TopicDiscussion is 83, a value of its own, not an alias of Topic (8).
        /// </summary>
        [EnumDescription("TopicDiscussion")]
        [EnglishEnumDescription("TopicDiscussion")]
        TopicDiscussion = 83,
        [EnumDescription("videoCourse")]
        [EnglishEnumDescription("videoCourse")]
        videoCourse = 84,
        [EnumDescription("VideoModule")]
        [EnglishEnumDescription("VideoModule")]
        VideoModule = 85,
        [EnumDescription("WeburlModule")]
        [EnglishEnumDescription("WeburlModule")]
        WeburlModule = 86,
        /// <summary>
        /// Last value, 87; its English label holds the same Chinese text as its Chinese one.
        /// </summary>
        [EnumDescription("未知")]
        [EnglishEnumDescription("未知")]
        未知 = 87,
    }
}
