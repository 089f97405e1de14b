using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.TeachPlan.getMyTeachingPlanList
{
    /// <summary>
    /// 课程类型
    /// </summary>
    public enum TeachingTypeEnum
    {
        /// <summary>
        /// 学案
        /// </summary>
        [EnumDescription("0")]
        OldPlan,

        /// <summary>
        /// ppt
        /// </summary>
        [EnumDescription("1")]
        NewPlan,

        /// <summary>
        /// 学科教研共享模板
        /// </summary>
        [EnumDescription("8")]
        SubjectTemplate,

        /// <summary>
        /// 默认模板
        /// </summary>
        [EnumDescription("9")]
        DefaultTemplate
    }
}
