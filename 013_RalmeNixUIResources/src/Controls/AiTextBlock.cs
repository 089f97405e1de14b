using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// Text block that takes its look from the implicit style keyed by this type.
    /// </summary>
    public class AiTextBlock : TextBlock
    {
        /// <summary>
        /// Name of the way the text is shown (for example "WithTaskCount"), for styles to trigger on.
        /// </summary>
        public static readonly DependencyProperty ShowTypeProperty =
            DependencyProperty.Register("ShowType", typeof(string), typeof(AiTextBlock), new PropertyMetadata(null));

        public string ShowType
        {
            get { return (string)GetValue(ShowTypeProperty); }
            set { SetValue(ShowTypeProperty, value); }
        }

        static AiTextBlock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiTextBlock), new FrameworkPropertyMetadata(typeof(AiTextBlock)));
        }
    }
}
