using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Vote
{
    /// <summary>
    /// 投票类型
    /// </summary>
    public enum VoteTypeEnum
    {
        /// <summary>
        /// 选项投票
        /// </summary>
        [EnumDescription("1")]
        OptionType,
        
        /// <summary>
        /// 量化打分
        /// </summary>
        [EnumDescription("2")]
        ScoreType,
        [EnumDescription("3")]
        unvoted,
        [EnumDescription("4")]
        Voting
    }
}
