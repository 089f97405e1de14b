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
        // A vote published from topics (039) or from task results (037): both carry options.
        [EnumDescription("1")]
        unvoted = OptionType,
        [EnumDescription("1")]
        Voting = OptionType
    }
}
