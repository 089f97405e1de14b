using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.QueryControl
{
    /// <summary>
    /// 面板属性状态
    /// </summary>
    public enum FactorModel
    {
        /// <summary>
        /// 空
        /// </summary>
        [EnumDescription("空")]
        EmptyFactor,
        /// <summary>
        /// 已选项
        /// </summary>
        [EnumDescription("已选范围：")]
        ChosedFactors,
        /// <summary>
        /// 学段
        /// </summary>
        [EnumDescription("学段：")]
        SectionFactor,
        /// <summary>
        /// 年级
        /// </summary>
        [EnumDescription("年级：")]
        GradeFactor,
        /// <summary>
        /// 学期
        /// </summary>
        [EnumDescription("学期：")]
        TermFactor,
        /// <summary>
        /// 学科
        /// </summary>
        [EnumDescription("学科：")]
        SubjectFactor,
        /// <summary>
        /// 共享范围
        /// </summary>
        [EnumDescription("共享范围：")]
        ShareRangeFactor,
        /// <summary>
        /// 教材版本
        /// </summary>
        [EnumDescription("教材版本：")]
        BookVersion
    }
}
