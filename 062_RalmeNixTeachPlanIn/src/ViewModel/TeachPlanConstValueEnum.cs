/*
 * Marks the all-classes and all-subjects choices. Both members carry the same description "all",
 * so the description alone cannot tell them apart.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.TeachPlanIn.ViewModel
{
    public enum TeachPlanConstValueEnum
    {
        /// <summary>
        /// 全部班级
        /// </summary>
        [EnumDescriptionAttribute("all")]
        AllClass,
        /// <summary>
        /// 全部科目
        /// </summary>
        [EnumDescriptionAttribute("all")]
        AllSubject
    }
}
