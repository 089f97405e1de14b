using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.TaskRecord
{
    /// <summary>
    /// 答题结果
    /// </summary>
    public enum QuestionResult
    {
        /// <summary>
        /// 错误
        /// </summary>
        [EnumDescription("1")]
        Error,
        /// <summary>
        /// 正确
        /// </summary>
        [EnumDescription("2")]
        Correct,
        /// <summary>
        /// 未批改
        /// </summary>
        [EnumDescription("3")]
        NotMark,
        /// <summary>
        /// 未回答
        /// </summary>
        [EnumDescription("4")]
        NotReply
    }
}
