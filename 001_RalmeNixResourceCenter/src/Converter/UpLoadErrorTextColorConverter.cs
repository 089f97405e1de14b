/*
 * Colours upload status text. CanPush and FileError get the #1786E6 brush. Every other status, a
 * non-status value, null, or an unset binding gets grey #999999.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;
using AddinService.Enum.ResourceUpload;

namespace RalmeNix.ResourceCenter.Converter
{
    public class UpLoadErrorTextColorConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The null path and the fallthrough path share this one constant, so the two stay the
            // same colour.
            const string normalColor = "#999999";
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return new SolidColorBrush((Color)(ColorConverter.ConvertFromString(normalColor)));
          }
            var result = value is UpLoadStatus ? (UpLoadStatus)value : UpLoadStatus.NoUpLoad;
            if ( result == UpLoadStatus.CanPush || result == UpLoadStatus.FileError)
            {
                return new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#1786E6")));
            }

            return new SolidColorBrush((Color)(ColorConverter.ConvertFromString(normalColor)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
