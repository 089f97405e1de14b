using RalmeNix.TeachPlanIn.ViewModel;

namespace RalmeNix.TeachPlanIn.Export
{
    /// <summary>
    /// 文本输出时的文本类型
    /// </summary>
    enum TextType
    {
        /// <summary>
        /// 富文本
        /// </summary>
        RICHTEXT = 1,
        /// <summary>
        /// 普通文本
        /// </summary>
        TEXT = 2,
        /// <summary>
        /// 资源列表
        /// </summary>
        RESOURCELIST = 3,
    }
}
