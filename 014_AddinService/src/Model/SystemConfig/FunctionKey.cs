/*
 * Lists system-configuration function switches as an int enum, and each member carries a
 * description string spelled exactly like its own name. Many later members are aliases: they reuse
 * the value of MutualEvaluation, ReSubmit or AutoPostback instead of taking their own. The value 0
 * has sixteen names, 1 has four and 2 has two. Any lookup that starts from a numeric value
 * therefore cannot tell these names apart.
 */
using MelroRex.LaunchUtils;

namespace AddinService.Model.SystemConfig
{
    /// <summary>
    /// Values 0 to 5 are the documented features. From TeacherZone on, each explicit number equals
    /// the member's position in the list, and an alias takes a position without using its number.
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
        /// For example, TeacherZone is the seventh member and gets 6, and Manager, the eleventh,
        /// gets 10.
        /// </summary>
        [EnumDescriptionAttribute("TeacherZone")] TeacherZone = 6,
        [EnumDescriptionAttribute("ExamCenter")] ExamCenter = 7,
        [EnumDescriptionAttribute("ClassLibrary")] ClassLibrary = 8,
        [EnumDescriptionAttribute("AnalizePortal")] AnalizePortal = 9,
        [EnumDescriptionAttribute("Manager")] Manager = 10,
        /// <summary>
        /// This equals 0, so FunctionKey.AllowClientAppraise == FunctionKey.MutualEvaluation is
        /// true; ToString or Enum.GetName on 0 may return any of the sixteen names sharing it.
        /// </summary>
        [EnumDescriptionAttribute("AllowClientAppraise")] AllowClientAppraise = MutualEvaluation,
        [EnumDescriptionAttribute("AllowClientBack")] AllowClientBack = AutoPostback,
        [EnumDescriptionAttribute("AllowClientReDo")] AllowClientReDo = ReSubmit,
        /// <summary>
        /// Positions 11 to 13 went to aliases, so this explicit 14 leaves 11, 12 and 13 with no
        /// member; (FunctionKey)12 is still a valid value, and its ToString gives "12".
        /// </summary>
        [EnumDescriptionAttribute("AnswerAndCommentList")] AnswerAndCommentList = 14,
        [EnumDescriptionAttribute("AutoComeBack")] AutoComeBack = 15,
        [EnumDescriptionAttribute("Cnt00001")] Cnt00001 = MutualEvaluation,
        [EnumDescriptionAttribute("COURSEWARE_MY_RESOURCE_LIBRARY__ID")] COURSEWARE_MY_RESOURCE_LIBRARY__ID = 17,
        [EnumDescriptionAttribute("CreateVoteDefaultFirst")] CreateVoteDefaultFirst = 18,
        [EnumDescriptionAttribute("EvaluateFunction")] EvaluateFunction = MutualEvaluation,
        [EnumDescriptionAttribute("EvaluateMode")] EvaluateMode = MutualEvaluation,
        [EnumDescriptionAttribute("EvaluationMode")] EvaluationMode = MutualEvaluation,
        [EnumDescriptionAttribute("ExeciseRepeatSubmit")] ExeciseRepeatSubmit = ReSubmit,
        [EnumDescriptionAttribute("ExerciseEvaluate")] ExerciseEvaluate = MutualEvaluation,
        /// <summary>
        /// The same pattern leaves 16 and 19 to 23 without a member here, because each of those
        /// positions holds an alias.
        /// </summary>
        [EnumDescriptionAttribute("GroupSet")] GroupSet = 24,
        [EnumDescriptionAttribute("IsPermitRepeatSubmit")] IsPermitRepeatSubmit = 25,
        [EnumDescriptionAttribute("MaterialManage")] MaterialManage = 26,
        [EnumDescriptionAttribute("mind_map")] mind_map = 27,
        [EnumDescriptionAttribute("ModeController")] ModeController = MutualEvaluation,
        [EnumDescriptionAttribute("Preparation_EvaluateScene")] Preparation_EvaluateScene = MutualEvaluation,
        [EnumDescriptionAttribute("Preparation_Hot")] Preparation_Hot = 30,
        [EnumDescriptionAttribute("PreparationMark")] PreparationMark = MutualEvaluation,
        [EnumDescriptionAttribute("PrepareLessonEvaluateMode")] PrepareLessonEvaluateMode = MutualEvaluation,
        [EnumDescriptionAttribute("RankingSetting")] RankingSetting = 33,
        [EnumDescriptionAttribute("repeat_Move")] repeat_Move = 34,
        [EnumDescriptionAttribute("RepPub")] RepPub = ReSubmit,
        [EnumDescriptionAttribute("ResourceMark")] ResourceMark = MutualEvaluation,
        [EnumDescriptionAttribute("ReSubPaper")] ReSubPaper = 37,
        [EnumDescriptionAttribute("SubTask")] SubTask = 38,
        [EnumDescriptionAttribute("TaskRank")] TaskRank = MutualEvaluation,
        [EnumDescriptionAttribute("Teaching_Assistant")] Teaching_Assistant = 40,
        [EnumDescriptionAttribute("TeachManager_AllowAI")] TeachManager_AllowAI = 41,
        [EnumDescriptionAttribute("TeachManager_AllowStudentsViewComments")] TeachManager_AllowStudentsViewComments = 42,
        [EnumDescriptionAttribute("TearcherEvaluate")] TearcherEvaluate = MutualEvaluation,
        [EnumDescriptionAttribute("Topic00001")] Topic00001 = MutualEvaluation,
        /// <summary>
        /// Chinese identifiers are legal C# names; their description strings repeat them exactly.
        /// </summary>
        [EnumDescriptionAttribute("小组同学设置")] 小组同学设置 = 45,
        [EnumDescriptionAttribute("技能")] 技能 = MutualEvaluation,
        [EnumDescriptionAttribute("话题评价")] 话题评价 = 47,
        [EnumDescriptionAttribute("话题重发")] 话题重发 = 48,
        /// <summary>
        /// At 49, this is the largest value in the enum.
        /// </summary>
        [EnumDescriptionAttribute("LoadAsyncTask")] LoadAsyncTask = 49,
    }
}
