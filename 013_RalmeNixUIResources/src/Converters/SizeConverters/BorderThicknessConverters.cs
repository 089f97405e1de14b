/*
 * Value converter that keeps only the top and bottom of an incoming Thickness and zeroes left and
 * right. Any value that is not a Thickness gives a zero Thickness.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.UIResources.Converters.SizeConverters
{
    #region BorderThicknessConverters

    /// <summary>
    /// BorderThicknessConverters
    /// </summary>
    class BorderThicknessConverters : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value is Thickness)
            {
                Thickness thisValue = (Thickness)value;
                // Example: (1, 2, 3, 4) becomes (0, 2, 0, 4).
                return new Thickness(0, thisValue.Top, 0, thisValue.Bottom);
            }
            return new Thickness(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new Thickness();

        }
    }
    #endregion
}
