using System;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeachPlanIn.Enum
{
    /// <summary>
    /// 教案填充数据类型
    /// </summary>
    public enum TeachPlanItemTypeEnum
    {
        /// <summary>
        /// None carries no code attribute; the EnumDescription codes are not in member order, so
        /// Property is "03" and RichTextField is "02".
        /// </summary>
        None=0,//未知类型
        [EnumDescriptionAttribute("01")]
        Layer=1,//层级数据
        [EnumDescriptionAttribute("03")]
        Property=2,//属性数据
        [EnumDescriptionAttribute("04")]
        RichTextProperty=3,
        /// <summary>
        /// 富文本类型
        /// </summary>
        [EnumDescriptionAttribute("02")]
        RichTextField,//富文本数据
        /// <summary>
        /// 资源列表数据
        /// </summary>
        [EnumDescriptionAttribute("05")]
        ResourceList//资源列表数据
    }
}
