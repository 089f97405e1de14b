/*
 * A ComboBoxItem whose only change is a default style key of its own type, used for AiComboBox
 * containers.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 下拉选项框
    /// </summary>
    public class AiComboBoxItem : ComboBoxItem
    {
        static AiComboBoxItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiComboBoxItem),
                new FrameworkPropertyMetadata(typeof(AiComboBoxItem)));
        }
    }
}
