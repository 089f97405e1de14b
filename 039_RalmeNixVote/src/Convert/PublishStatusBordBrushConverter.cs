/*
 * Maps a teaching-task publish status to a solid brush for a tag background. The status picks one
 * of four fixed hex colors, and anything else, including None, stays white. The color string is
 * parsed into a Color before the brush is built.
 */
using AddinService.Enum.TeachTask;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace RalmeNix.Vote.Convert
{
    /// <summary>
    /// 发布状态转换到背景色的转换器，标签使用（注释）
    /// </summary>
    public class PublishStatusBordBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var status = TeachTaskPublishStatus.None;
            // Null or an unset binding counts as None; any other value must unbox to
            // TeachTaskPublishStatus, or the cast throws.
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                status = (TeachTaskPublishStatus)value;
            }

            string color = "#FFFFFF";
            switch (status)
            {
                case TeachTaskPublishStatus.Publishing:
                    color = "#F5CB81";
                    break;
                case TeachTaskPublishStatus.Publish:
                    color = "#9BD4EF";
                    break;
                case TeachTaskPublishStatus.Saved:
                    color = "#99DDAA";
                    break;
                case TeachTaskPublishStatus.NoPublish:
                    color = "#C0C7CF";
                    break;
            }
            var convertedColor = ColorConverter.ConvertFromString(color);
            if (convertedColor != null)
            {
                return new SolidColorBrush((Color)convertedColor);
            }
            // Returned only when parsing yields null; the input is passed back unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
