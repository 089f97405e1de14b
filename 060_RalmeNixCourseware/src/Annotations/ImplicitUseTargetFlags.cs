using System;

namespace RalmeNix.Courseware.Annotations
{
    /// <summary>
    /// Could be used as target for <see cref="ImplicitUseKindAttribute"/> as union of <see cref="Itself"/> and <see cref="Members"/> values.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// 同 <see cref="Itself"/>.
        /// </summary>
        Default = Itself,
        /// <summary>
        /// 使用属性标注的实体已经隐性使用.
        /// </summary>
        Itself = 1,
        /// <summary>
        /// 使用属性标注的 <i>类型的成员</i> 已经隐性使用 (但类型本身无需使用).
        /// </summary>
        Members = 2,
        /// <summary>
        /// 使用属性标注的 <i>类型成员</i> 已经隐性使用, 或类型本身已经隐性使用.
        /// </summary>
        WithMembers = Itself | Members
    }
}
