/*
 * Maps a Visibility to true only when it is Visible, and any other input, including null, gives
 * false. The class implements no converter interface, and converting back throws.
 */
using System;
using System.Windows;

namespace RalmeNix.ResourcePlayer.Convert
{
    class VisibleToBoolConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
