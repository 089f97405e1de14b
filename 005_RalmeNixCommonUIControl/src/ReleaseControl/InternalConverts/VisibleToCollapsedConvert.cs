/*
 * Inverts a Visibility for WPF bindings: Visible becomes Collapsed, and every other value (Hidden,
 * Collapsed or null) becomes Visible.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.CommonUIControl.ReleaseControl.InternalConverts
{
    internal class VisibleToCollapsedConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null source counts as not visible, so the target is shown.
            if (value == null)
                return Visibility.Visible;
            // The unboxing cast throws InvalidCastException if the bound value is not a
            // Visibility.
            var val = (Visibility)value;
            if (val == Visibility.Visible)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
