using MelroRex.LaunchUtils;

namespace RalmeNix.TeachPlanIn.ViewModel
{
    /// <summary>
    /// Members have implicit values 0 to 4, but each description code is one higher, so Week has
    /// value 0 and code "1".
    /// </summary>
    public enum TeachDurationEnum
    {
        /// <summary>
        /// 周备课
        /// </summary>
        [EnumDescriptionAttribute("1")]
        Week,
        /// <summary>
        /// 月备课
        /// </summary>
        [EnumDescriptionAttribute("2")]
        Month,
        /// <summary>
        /// 学期备课
        /// </summary>
        [EnumDescriptionAttribute("3")]
        Term,
        /// <summary>
        /// 全部备课计划
        /// </summary>
        [EnumDescriptionAttribute("4")]
        All,
        /// <summary>
        /// 自定义时间查询
        /// </summary>
        [EnumDescriptionAttribute("5")]
        Option
    }
}
