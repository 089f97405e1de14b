using System.Windows;

namespace RalmeNix.CustomControls.Controls
{
    /// <summary>
    /// ToolTip attached in XAML as controlsEx:ToolTipService.ToolTip; it becomes the element's
    /// tool tip through the stock WPF ToolTipService.
    /// </summary>
    public static class ToolTipService
    {
        public static readonly DependencyProperty ToolTipProperty = DependencyProperty.RegisterAttached("ToolTip",
            typeof(object), typeof(ToolTipService),
            new PropertyMetadata(null, (d, e) => System.Windows.Controls.ToolTipService.SetToolTip(d, e.NewValue)));

        public static object GetToolTip(DependencyObject element)
        {
            return element.GetValue(ToolTipProperty);
        }

        public static void SetToolTip(DependencyObject element, object value)
        {
            element.SetValue(ToolTipProperty, value);
        }
    }
}
