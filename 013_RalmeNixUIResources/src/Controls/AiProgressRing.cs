using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// Busy indicator: spins while IsActive, with an optional Message under the ring.
    /// </summary>
    public class AiProgressRing : Control
    {
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(AiProgressRing), new PropertyMetadata(true));

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(AiProgressRing), new PropertyMetadata(""));

        static AiProgressRing()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiProgressRing), new FrameworkPropertyMetadata(typeof(AiProgressRing)));
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
    }
}
