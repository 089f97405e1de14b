/*
 * Names the kinds of teaching-activity record, tagging each with an EnumDescription string code
 * from "-1" up to "42", then adds alias names bound to earlier members. No member sets a number,
 * so the numeric values run 0 to 36 in declaration order and drift from the codes: Exam is 0 with
 * code "-1", and PrepareLesson is 1 with code "0". A cast to int therefore does not in general
 * give the code, and the gap widens wherever a code is skipped.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity
{
    /// <summary>
    /// 考试记录类型
    /// </summary>
    public enum RecordTypeEnum
    {
        /// <summary>
        /// 考试
        /// </summary>
        [EnumDescription("-1")]
        Exam,

        /// <summary>
        /// 备课
        /// </summary>
        [EnumDescription("0")]
        PrepareLesson,
        /// <summary>
        /// 专题讨论
        /// </summary>
        [EnumDescription("1")]
        TopicDiscuss,
        /// <summary>
        /// 试卷
        /// </summary>
        [EnumDescription("2")]
        Paper,
        /// <summary>
        /// 游戏练习
        /// </summary>
        [EnumDescription("3")]
        GameExcise,
        /// <summary>
        /// 思维导图
        /// </summary>
        [EnumDescription("4")]
        MindMap,
        /// <summary>
        /// 投票
        /// </summary>
        [EnumDescription("5")]
        Vote,
        /// <summary>
        /// 其他
        /// </summary>
        [EnumDescription("6")]
        Other,
        /// <summary>
        /// 微课
        /// </summary>
        [EnumDescription("7")]
        MicroCourse,
         /// <summary>
        /// 图片
        /// </summary>
        [EnumDescription("8")]     
        Picture,
        /// <summary>
        /// 文本
        /// </summary>
        [EnumDescription("9")]   
        TextHomework,
        /// <summary>
        /// From here the offset changes: answerTask is 11 with code "10", and each skipped code
        /// (13, 15, 16, 23, 34, 39, 40) shifts the gap again.
        /// </summary>
        [EnumDescription("10")]
        answerTask,
        [EnumDescription("11")]
        CardTest,
        [EnumDescription("12")]
        CLASS_WORK,
        [EnumDescription("14")]
        HOMEWROK,
        /// <summary>
        /// Example of the drift: code "17" is MontageRecord, whose numeric value is 15, while the
        /// number 17 belongs to OUTCLASS_WORK with code "19".
        /// </summary>
        [EnumDescription("17")]
        MontageRecord,
        [EnumDescription("18")]
        normalTask,
        [EnumDescription("19")]
        OUTCLASS_WORK,
        [EnumDescription("20")]
        Outdated,
        [EnumDescription("21")]
        PAPERTEST,
        [EnumDescription("22")]
        questionAnswer,
        [EnumDescription("24")]
        ResourceResult,
        [EnumDescription("25")]
        Screenshot,
        [EnumDescription("26")]
        Seam,
        [EnumDescription("27")]
        Solution,
        [EnumDescription("28")]
        SourceType_GroupTaskResult,
        [EnumDescription("29")]
        SourceType_TaskResult,
        [EnumDescription("30")]
        StudyCard,
        [EnumDescription("31")]
        Subjective,
        [EnumDescription("32")]
        TeachPlanDraftTask,
        [EnumDescription("33")]
        TeachPlanRecordTask,
        [EnumDescription("35")]
        TrackByTask,
        [EnumDescription("36")]
        WorkbookRecord,
        [EnumDescription("37")]
        WorkPaperType,
        [EnumDescription("38")]
        实施,
        [EnumDescription("41")]
        课堂,
        [EnumDescription("42")]
        课时任务,
        // The names 017 TaskRecordViewModel and 037 OutdatedCourseRecordConverter switch on, as the record
        // codes above mean them (017 asks the codes 0-6 and 8, TaskRecordViewModel.cs:260).
        试卷 = Paper,
        /// <summary>
        /// Each alias adds no EnumDescription and is the same constant as its target, so 投票 equals
        /// Vote (6) and a switch cannot hold both as case labels.
        /// </summary>
        投票 = Vote,
        ImageText = PrepareLesson,
        Resource = Other,
        Micro = MicroCourse,
        Test = Paper,
        Exercise = GameExcise
    }
}
