/*
 * Negates a bool in both directions, so it also fits TwoWay bindings; null, UnsetValue and any
 * non-bool value all become false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
namespace RalmeNix.UIResources.Converters.BoolsConverters
{
    public class ReverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Reverse(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Reverse(value);
        }

        private static bool Reverse(object value)
        {
            // Unset input gives false, not true.
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return false;
            }
            return (value is bool) && !((bool)value);
        }
    }
}
