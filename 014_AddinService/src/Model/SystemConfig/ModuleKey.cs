using MelroRex.LaunchUtils;

namespace AddinService.Model.SystemConfig
{
    /// <summary>
    /// Prefixes P_ and A_ form two groups; each description equals the member name.
    /// </summary>
    public enum ModuleKey
    {
        /// <summary>
        /// Values run from 0 to 11 with no gaps; inserting a member in the middle shifts every
        /// stored number after it.
        /// </summary>
        [EnumDescriptionAttribute("P_PrepareLesson")] P_PrepareLesson = 0,
        [EnumDescriptionAttribute("P_MicroCourse")] P_MicroCourse = 1,
        [EnumDescriptionAttribute("A_Topic")] A_Topic = 2,
        [EnumDescriptionAttribute("A_Paper")] A_Paper = 3,
        [EnumDescriptionAttribute("A_MindMap")] A_MindMap = 4,
        [EnumDescriptionAttribute("A_Vote")] A_Vote = 5,
        [EnumDescriptionAttribute("A_Geometry")] A_Geometry = 6,
        [EnumDescriptionAttribute("A_Formula")] A_Formula = 7,
        [EnumDescriptionAttribute("P_TeachPlan")] P_TeachPlan = 8,
        [EnumDescriptionAttribute("P_Content")] P_Content = 9,
        [EnumDescriptionAttribute("P_Production")] P_Production = 10,
        [EnumDescriptionAttribute("P_Other")] P_Other = 11,
        [EnumDescriptionAttribute("ActionModule")] ActionModule = 12,
        [EnumDescriptionAttribute("Answer")] Answer = 13,
        [EnumDescriptionAttribute("BlackboardModule")] BlackboardModule = 14,
        [EnumDescriptionAttribute("BookCatalog")] BookCatalog = 15,
        [EnumDescriptionAttribute("BrowserModule")] BrowserModule = 16,
        [EnumDescriptionAttribute("CaptureModule")] CaptureModule = 17,
        [EnumDescriptionAttribute("CardTask")] CardTask = 18,
        [EnumDescriptionAttribute("ClassWorkModule")] ClassWorkModule = 19,
        [EnumDescriptionAttribute("Cnt")] Cnt = 20,
        [EnumDescriptionAttribute("COURSEWARE_SETTINGS_ID")] COURSEWARE_SETTINGS_ID = 21,
        [EnumDescriptionAttribute("DifferentiatedTeaching")] DifferentiatedTeaching = 22,
        [EnumDescriptionAttribute("Discuss")] Discuss = 23,
        [EnumDescriptionAttribute("Do")] Do = 24,
        [EnumDescriptionAttribute("Exercise")] Exercise = 25,
        [EnumDescriptionAttribute("ExerciseOnlineTask")] ExerciseOnlineTask = 26,
        [EnumDescriptionAttribute("FileModule")] FileModule = 27,
        [EnumDescriptionAttribute("HomeworkList")] HomeworkList = 28,
        [EnumDescriptionAttribute("LessonMaker")] LessonMaker = 29,
        [EnumDescriptionAttribute("LessonPlan")] LessonPlan = 30,
        [EnumDescriptionAttribute("LessonPreview")] LessonPreview = 31,
        [EnumDescriptionAttribute("ListeningOnlineTask")] ListeningOnlineTask = 32,
        [EnumDescriptionAttribute("LocalResource")] LocalResource = 33,
        [EnumDescriptionAttribute("mainPage")] mainPage = 34,
        [EnumDescriptionAttribute("PKList")] PKList = 35,
        [EnumDescriptionAttribute("Preparation")] Preparation = 36,
        [EnumDescriptionAttribute("PreparationModule")] PreparationModule = 37,
        [EnumDescriptionAttribute("PrepareLessonCommon")] PrepareLessonCommon = 38,
        [EnumDescriptionAttribute("Publish")] Publish = 39,
        [EnumDescriptionAttribute("Question")] Question = 40,
        [EnumDescriptionAttribute("RadioOnlineTask")] RadioOnlineTask = 41,
        [EnumDescriptionAttribute("RemoteTeachingModule")] RemoteTeachingModule = 42,
        [EnumDescriptionAttribute("repeat_Move")] repeat_Move = 43,
        [EnumDescriptionAttribute("Report")] Report = 44,
        [EnumDescriptionAttribute("SCG")] SCG = 45,
        [EnumDescriptionAttribute("StudioCardTask")] StudioCardTask = 46,
        [EnumDescriptionAttribute("StudioReport")] StudioReport = 47,
        [EnumDescriptionAttribute("StudioTask")] StudioTask = 48,
        [EnumDescriptionAttribute("Task")] Task = 49,
        [EnumDescriptionAttribute("TaskList")] TaskList = 50,
        [EnumDescriptionAttribute("TeachingActivity")] TeachingActivity = 51,
        [EnumDescriptionAttribute("TeachingOperation")] TeachingOperation = 52,
        [EnumDescriptionAttribute("TeachManager")] TeachManager = 53,
        [EnumDescriptionAttribute("TeachTaskOpen")] TeachTaskOpen = 54,
        [EnumDescriptionAttribute("TeachUI")] TeachUI = 55,
        [EnumDescriptionAttribute("Test")] Test = 56,
        [EnumDescriptionAttribute("TestPaperList")] TestPaperList = 57,
        [EnumDescriptionAttribute("TopicCommon")] TopicCommon = 58,
        [EnumDescriptionAttribute("VideoModule")] VideoModule = 59,
        [EnumDescriptionAttribute("VivaVoice")] VivaVoice = 60,
        [EnumDescriptionAttribute("WeburlModule")] WeburlModule = 61,
        [EnumDescriptionAttribute("发卷设置")] 发卷设置 = 62,
        [EnumDescriptionAttribute("技能")] 技能 = 63,
    }
}
