/*
 * Expander whose default style key is its own type, so WPF applies the style defined for
 * AiExpander.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// Expander自定义控件
    /// </summary>
    public class AiExpander : Expander
    {
        static AiExpander()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AiExpander), new FrameworkPropertyMetadata(typeof(AiExpander)));
        }
    }
}
