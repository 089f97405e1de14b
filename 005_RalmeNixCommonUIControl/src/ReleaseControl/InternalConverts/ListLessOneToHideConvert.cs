/*
 * Maps a bound value to a Visibility for WPF bindings. Only a non-null IList with at least one
 * item gives Visible; null, an empty list, or any object that is not an IList gives Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.CommonUIControl.ReleaseControl.InternalConverts
{
    /// <summary>
    /// 隐藏显示转换器（list为空的时候隐藏）
    /// </summary>
    public class ListLessOneToHideConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;
            // A sequence that only implements IEnumerable falls through to Collapsed, even if it
            // has items.
            if (value is System.Collections.IList)
            {
                if ((value as System.Collections.IList).Count > 0)
                    return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one-way; ConvertBack always returns null.
            return null;
        }
    }

}
