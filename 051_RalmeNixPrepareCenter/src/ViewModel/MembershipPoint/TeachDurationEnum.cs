/*
 * Teaching-duration choices for the membership point view, which adds Term; the descriptions run
 * from "1" to "5", not from "0" like the history lesson enum.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.PrepareCenter.ViewModel.MembershipPoint
{
    /// <summary>
    ///  授课时长枚举
    /// </summary>
    public enum TeachDurationEnum
    {
        [EnumDescription("1")]
        Week,

        [EnumDescription("2")]
        Month,

        [EnumDescription("3")]
        Term,

        [EnumDescription("4")]
        All,

        [EnumDescription("5")]
        Option
    }
}
