using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// A panel that draws its Background behind its children; FocusKeyBoard is its keyboard tab
    /// index (-1: not focusable).
    /// </summary>
    public class AiContentPanel : Grid
    {
        public static readonly DependencyProperty FocusKeyBoardProperty =
            DependencyProperty.Register("FocusKeyBoard", typeof(int), typeof(AiContentPanel), new PropertyMetadata(0, OnFocusKeyBoardChanged));

        public int FocusKeyBoard
        {
            get { return (int)GetValue(FocusKeyBoardProperty); }
            set { SetValue(FocusKeyBoardProperty, value); }
        }

        private static void OnFocusKeyBoardChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (AiContentPanel)d;
            var index = (int)e.NewValue;
            panel.Focusable = index >= 0;
            KeyboardNavigation.SetIsTabStop(panel, index >= 0);
            if (index >= 0)
            {
                KeyboardNavigation.SetTabIndex(panel, index);
            }
        }
    }
}
