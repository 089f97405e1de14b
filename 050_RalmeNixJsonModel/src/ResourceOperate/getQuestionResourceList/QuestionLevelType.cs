using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList
{
    /// <summary>
    /// 题目类型
    /// </summary>
    public enum QuestionLevelType
    {   
        /// <summary>
        /// 全部
        /// </summary>
        [EnumDescription("all")]
        All,
        /// <summary>
        /// 单选题
        /// </summary>
        [EnumDescription("1")]
        SingleChoose,
        /// <summary>
        /// 多选题
        /// </summary>
        [EnumDescription("2")]
        MultiChoose,
        /// <summary>
        /// 判断题
        /// </summary>
        [EnumDescription("3")]
        Judge,
        /// <summary>
        /// 填空题
        /// </summary>
        [EnumDescription("4")]
        Blank,
        /// <summary>
        /// 简答题
        /// </summary>
        [EnumDescription("5")]
        ShortAnswer,
        /// <summary>
        /// 听力题
        /// </summary>
        [EnumDescription("6")]
        Hearing,
        /// <summary>
        /// 综合题
        /// </summary>
        [EnumDescription("7")]
        Comprehensive,
        /// <summary>
        /// 连线题
        /// </summary>
        [EnumDescription("8")]
        Connection,
        /// <summary>
        /// 复述题
        /// </summary>
        [EnumDescription("9")]
        Repeat,
        [EnumDescription("9")]
        SelectEqual
    }
}
