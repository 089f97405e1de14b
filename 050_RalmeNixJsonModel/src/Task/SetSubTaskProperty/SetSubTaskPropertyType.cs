using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Task.SetSubTaskProperty
{
    /// <summary>
    /// Codes run 1 to 4 in member order.
    /// </summary>
    public enum SetSubTaskPropertyType
    {
        /// <summary>
        /// 允许回答重复的答案
        /// </summary>
        [EnumDescription("1")]
        RepeatAnswer,
        /// <summary>
        /// 允许相互投票
        /// </summary>
        [EnumDescription("2")]
        Mutural,
        /// <summary>
        /// 结束话题
        /// </summary>
        [EnumDescription("3")]
        End,
        /// <summary>
        /// 允许推荐答案在各组间流动
        /// </summary>
        [EnumDescription("4")]
        CrossMutural
    }
}
