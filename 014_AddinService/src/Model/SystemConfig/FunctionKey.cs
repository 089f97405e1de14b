using MelroRex.LaunchUtils;

namespace AddinService.Model.SystemConfig
{
    /// <summary>
    /// Each description string is the member name; renaming a member without its attribute would
    /// break name-based lookup.
    /// </summary>
    public enum FunctionKey
    {
        /// <summary>
        /// 批阅之后完成后，学生之间互评计算评分
        /// </summary>
        [EnumDescriptionAttribute("MutualEvaluation")]
        MutualEvaluation = 0,
        /// <summary>
        /// 支持学生重做
        /// </summary>
        [EnumDescriptionAttribute("ReSubmit")]
        ReSubmit = 1,
        /// <summary>
        /// 作业提交后，经历几分钟若未下发，自动回流
        /// </summary>
        [EnumDescriptionAttribute("AutoPostback")]
        AutoPostback = 2,
        /// <summary>
        /// 分层授课支持
        /// </summary>
        [EnumDescriptionAttribute("LevelTeachSet")]
        LevelTeachSet = 3,
        /// <summary>
        /// 评分投票
        /// </summary>
        [EnumDescriptionAttribute("ScoreVote")]
        ScoreVote = 4,
        /// <summary>
        /// 学情分析
        /// </summary>
        [EnumDescriptionAttribute("ShoAnalytical")]
        ShoAnalytical = 5,
        /// <summary>
        /// These members have no doc comments; values continue in sequence from 6 to 10.
        /// </summary>
        [EnumDescriptionAttribute("TeacherZone")] TeacherZone = 6,
        [EnumDescriptionAttribute("ExamCenter")] ExamCenter = 7,
        [EnumDescriptionAttribute("ClassLibrary")] ClassLibrary = 8,
        [EnumDescriptionAttribute("AnalizePortal")] AnalizePortal = 9,
        [EnumDescriptionAttribute("Manager")] Manager = 10
    }
}
