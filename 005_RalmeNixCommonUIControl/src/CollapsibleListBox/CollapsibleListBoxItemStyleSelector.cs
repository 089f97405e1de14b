using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.CommonUIControl.CollapsibleListBox
{
    /// <summary>
    /// 可折叠的listbox 里面使用到的样式选择器
    /// </summary>
    public class CollapsibleListBoxItemStyleSelector : StyleSelector
    {
        /// <summary>
        /// 默认样式
        /// </summary>
        public Style DefaultStyle { get; set; }

        /// <summary>
        /// 展开按钮样式
        /// </summary>
        public Style ExpanderButtonStyle { get; set; }

        /// <summary>
        /// 选择样式
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // ExpanderData items get the expander-button style; every other item, including null,
            // falls back to DefaultStyle.
            return item is ExpanderData ? ExpanderButtonStyle : DefaultStyle;
        }
    }
}
