/*
 * Lists participation states whose codes equal their integer values, from NotParticipate at 0 with
 * "0" to worked at 16 with "16".
 */
using MelroRex.LaunchUtils;
namespace RalmeNix.JsonModel.TaskRecord
{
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
        ReplyedAndUnSubmit,
        /// <summary>
        /// From BACKING at 5, the states continue that run one by one. commited, HadCommitted,
        /// Submit and Submitted are separate values 6, 9, 13 and 14, not aliases.
        /// </summary>
        [EnumDescription("5")]
        BACKING,
        [EnumDescription("6")]
        commited,
        [EnumDescription("7")]
        End,
        [EnumDescription("8")]
        FINISH,
        [EnumDescription("9")]
        HadCommitted,
        [EnumDescription("10")]
        InView,
        [EnumDescription("11")]
        Members,
        [EnumDescription("12")]
        Quit,
        [EnumDescription("13")]
        Submit,
        [EnumDescription("14")]
        Submitted,
        [EnumDescription("15")]
        Wait,
        [EnumDescription("16")]
        worked
    }
}
