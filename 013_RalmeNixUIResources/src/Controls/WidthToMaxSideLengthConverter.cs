/*
 * A value converter that puts a floor of 20 under a width: doubles at or below 20 become 20 (12.5
 * gives 20, 35 stays 35). Anything else converts to null, and ConvertBack throws, so bindings must
 * be one-way.
 */
using System;

namespace RalmeNix.UIResources.Controls
{
    class WidthToMaxSideLengthConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((value is double))
            {
                var width = (double)value;

                return width <= 20 ? 20 : width;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
