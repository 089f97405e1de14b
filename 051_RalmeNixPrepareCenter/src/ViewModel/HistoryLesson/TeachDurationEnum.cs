/*
 * Teaching-duration choices for the history lesson view; each member carries a description string
 * from "0" to "3" through EnumDescription.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.PrepareCenter.ViewModel.HistoryLesson
{
    /// <summary>
    ///  授课时长枚举
    /// </summary>
    public enum TeachDurationEnum
    {
        [EnumDescription("0")]
        Week,

        [EnumDescription("1")]
        Month,

        [EnumDescription("2")]
        All,

        [EnumDescription("3")]
        Option

    }
}
