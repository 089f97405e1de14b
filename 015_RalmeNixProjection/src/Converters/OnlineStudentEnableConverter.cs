using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace RalmeNix.Projection.Converters
{
    public class OnlineStudentEnableConverter : IMultiValueConverter
    {
        /// <summary>
        /// True if either value is true. A value that is not a boolean counts as false.
        /// Fewer than two values gives false.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (null == values || DependencyProperty.UnsetValue == values || 2 > values.Length) return false;

            bool defaultValue = values[0] is bool && (bool)values[0];
            bool bRetVal = values[1] is bool && (bool)values[1];
            if (bRetVal) return true;
            return defaultValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way binding only. Nothing is converted back.
            return null;
        }
    }
}
