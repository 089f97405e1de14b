/*
 * Shows the warning icon for upload statuses that need attention: the five failure states,
 * transcoding failure, and CanPush or FileError. Every other status collapses it, including
 * HadUpLoaded, which UpLoadErrorVisiablityConverter does show.
 */
using System;
using System.Windows.Data;
using AddinService.Enum.ResourceUpload;
using System.Windows;

namespace RalmeNix.ResourceCenter.Converter
{
    /// <summary>
    /// 根据状态枚举值，判断是否需要显示警示图
    /// </summary>
    public class UpLoadErrorIconVisibilityConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return Visibility.Collapsed;
            }

            // A bound value that is not an UpLoadStatus is read as NoUpLoad, which falls through
            // to Collapsed.
            var result = value is UpLoadStatus ? (UpLoadStatus)value : UpLoadStatus.NoUpLoad;
            if (result == UpLoadStatus.NullFile ||
                result == UpLoadStatus.FileProtection ||
                result == UpLoadStatus.SizeError ||
                result == UpLoadStatus.TypeError ||
                result == UpLoadStatus.UpLoadFailedResourceOccupied)
            {
                return Visibility.Visible;
            }

            if (result == UpLoadStatus.MediaConverterFailed)
            {
                return Visibility.Visible;
            }

            else if (result == UpLoadStatus.CanPush || result == UpLoadStatus.FileError)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
