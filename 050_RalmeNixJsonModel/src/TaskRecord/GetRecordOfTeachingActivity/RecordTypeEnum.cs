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
        TextHomework
    }
}
