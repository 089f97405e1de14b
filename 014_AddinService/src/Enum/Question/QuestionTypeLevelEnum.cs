using MelroRex.LaunchUtils;

namespace AddinService.Enum.Question
{
    /// <summary>
    /// The EnumDescription strings are the codes that IsObjective compares against server fields.
    /// They must stay equal to the numeric values, as strings, for the checks to match.
    /// </summary>
    public enum QuestionTypeLevelEnum
    {
        /// <summary>
        /// 单选题
        /// </summary>
        [EnumDescription("1")]
        SingQuestion = 1,

        /// <summary>
        /// 多选题
        /// </summary>
        [EnumDescription("2")]
        MultipleQuestion = 2,

        /// <summary>
        /// 判断题
        /// </summary>
        [EnumDescription("3")]
        JudgeQuestion = 3,

        /// <summary>
        /// 填空题
        /// </summary>
        [EnumDescription("4")]
        BlankQuestion = 4,

        /// <summary>
        /// 简答题
        /// </summary>
        [EnumDescription("5")]
        ShortAnswerQuestion = 5,

        /// <summary>
        /// 听力题
        /// </summary>
        [EnumDescription("6")]
        ListeningQuestion = 6,

        /// <summary>
        /// 阅读题
        /// </summary>
        [EnumDescription("7")]
        ReadingQuestion = 7,

        /// <summary>
        /// 连线题
        /// </summary>
        [EnumDescription("8")]
        ConnectionQuestion = 8,

        /// <summary>
        /// 语音题
        /// </summary>
        [EnumDescription("9")]
        VoiceQuestion=9
    }
}
