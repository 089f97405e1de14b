/*
 * Decides whether the status label beside an uploaded file is shown. It is visible for every
 * failure state, transcoding failure, CanPush, FileError and HadUpLoaded. It is collapsed for any
 * other status, a non-status value, null, or an unset binding. This visible set is the icon
 * converter's set plus HadUpLoaded, and it matches the statuses that UpLoadErrorTextConverter
 * gives a specific message.
 */
using System;
using System.Windows.Data;
using AddinService.Enum.ResourceUpload;
using System.Windows;


namespace RalmeNix.ResourceCenter.Converter
{
    /// <summary>
    /// 根据状态枚举值，判断是否需要显示错误标识
    /// </summary>
    public class UpLoadErrorVisiablityConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value==DependencyProperty.UnsetValue)
            {
                return Visibility.Collapsed;
            }

            // Non-status values become NoUpLoad, which is in none of the visible sets below.
            var result = value is UpLoadStatus ? (UpLoadStatus)value : UpLoadStatus.NoUpLoad;
            //当文件内容为空、文件大小不符合平台要求、素材禁用时显示处理提示。
            if (result == UpLoadStatus.NullFile ||
                result == UpLoadStatus.FileProtection ||
                result == UpLoadStatus.SizeError ||
                result == UpLoadStatus.TypeError ||
                result == UpLoadStatus.UpLoadFailedResourceOccupied)
            {
                return Visibility.Visible;
            }

            if (result == UpLoadStatus.MediaConverterFailed)//转码失败（平台返回的状态）
            {
                return Visibility.Visible;
            }
            else if (result == UpLoadStatus.CanPush || result == UpLoadStatus.FileError)//文件错误（支持格式错误）
            {
                return Visibility.Visible;
            }
            //状态为上传成功时，显示修改链接文字
            else if (result == UpLoadStatus.HadUpLoaded)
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
