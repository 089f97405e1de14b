/*
 * Enables an Up action only when the bound index is above 1; a null or unset value counts as 0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.TeachTaskPlayer.Converts
{
    public class UpEnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int thisIndex = 0;
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                thisIndex = System.Convert.ToInt32(value);
            }
            // For example, an index of 1 gives false and 2 gives true.
            if (thisIndex > 1)
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return false;
        }
    }
}
