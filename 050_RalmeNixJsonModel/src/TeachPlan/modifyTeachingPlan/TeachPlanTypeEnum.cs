/*
 * Names teaching-plan kinds with EnumDescription codes, where the first four share their codes
 * with TeachingTypeEnum. Numeric values are implicit, 0 to 7, so only Old and New match their
 * codes.
 */
using Newtonsoft.Json;

using RalmeNix.JsonModel.TeachPlan.getMyTeachingPlanList;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan
{
    /// <summary>
    /// 课程类型
    /// </summary>
    public enum TeachPlanTypeEnum
    {
        /// <summary>
        /// 学案
        /// </summary>
        [EnumDescription("0")]
        Old,

        /// <summary>
        /// ppt
        /// </summary>
        [EnumDescription("1")]
        New,

        /// <summary>
        /// 学科教研共享模板
        /// </summary>
        [EnumDescription("8")]
        SubjectTemplate,

        /// <summary>
        /// 默认模板
        /// </summary>
        [EnumDescription("9")]
        DefaultTemplate,
        /// <summary>
        /// LessonPackageTeachPlan is 4 numerically but carries code "10"; word ends at 7 with code
        /// "13".
        /// </summary>
        [EnumDescription("10")]
        LessonPackageTeachPlan,
        [EnumDescription("11")]
        TEACH_PLAN_COMPUTER_TYPE,
        [EnumDescription("12")]
        TeachPrepareType,
        [EnumDescription("13")]
        word
    }
}
