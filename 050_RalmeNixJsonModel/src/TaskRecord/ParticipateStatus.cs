using MelroRex.LaunchUtils;
namespace RalmeNix.JsonModel.TaskRecord
{
    /// <summary>
    /// Codes 0 to 4 equal the member index.
    /// </summary>
    public enum ParticipateStatus
    {
        /// <summary>
        /// 未参与
        /// </summary>
        [EnumDescription("0")]
        NotParticipate,
        /// <summary>
        /// 未接取
        /// </summary>
        [EnumDescription("1")]
        NotRecieve,
        /// <summary>
        /// 未回答
        /// </summary>
        [EnumDescription("2")]
        NotReply,
        /// <summary>
        /// (已提交)已回答
        /// </summary>
        [EnumDescription("3")]
        Replyed,
        /// <summary>
        /// 已答未交
        /// </summary>
        [EnumDescription("4")]
        ReplyedAndUnSubmit
    }
}
