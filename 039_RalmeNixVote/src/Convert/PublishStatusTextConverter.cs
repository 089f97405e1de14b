/*
 * Turns a publish status into its tag text with EnumUtils.EnumToString, reading null and unset
 * input as None.
 */
using AddinService.Enum.TeachTask;
using MelroRex.LaunchUtils;
using System;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.Vote.Convert
{
    /// <summary>
    /// 发布状态转换到文本的转换器，标签使用（发布状态）
    /// </summary>
    public class PublishStatusTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var status = TeachTaskPublishStatus.None;
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                status = (TeachTaskPublishStatus)value;
            }

            // None, whether bound or defaulted from missing input, yields an empty string so the
            // tag shows no text; every other status goes through the enum helper.
            if (status == TeachTaskPublishStatus.None)
            {
                return string.Empty;
            }
            else
            {
                return EnumUtils.EnumToString(status);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
