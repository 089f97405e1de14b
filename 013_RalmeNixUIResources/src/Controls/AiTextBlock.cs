using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// Text block that takes its look from the implicit style keyed by this type.
    /// </summary>
    public class AiTextBlock : TextBlock
    {
        static AiTextBlock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiTextBlock), new FrameworkPropertyMetadata(typeof(AiTextBlock)));
        }
    }
}
