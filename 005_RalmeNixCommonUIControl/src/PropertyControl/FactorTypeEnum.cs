using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.PropertyControl
{
    /// <summary>
    /// 属性条件控件筛选条件枚举
    /// </summary>
    public enum FactorTypeEnum
    {
        /// <summary>
        /// 共享范围
        /// </summary>
        [EnumDescription("SHARE_RANGE")]
        SHARE_RANGE,
        /// <summary>
        /// 学段年级
        /// </summary>
        [EnumDescription("SCHOOL_SECTION")]
        SCHOOL_SECTION,
        /// <summary>
        /// 学期
        /// </summary>
        [EnumDescription("TERM")]
        TERM
    }    
}
