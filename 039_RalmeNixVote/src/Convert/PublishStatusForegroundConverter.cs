/*
 * Gives the text color that goes with the background converter for publish-status tags. The same
 * four statuses get darker hex colors, and others fall back to white. The parsed Color is wrapped
 * in a new SolidColorBrush on each call.
 */
using AddinService.Enum.TeachTask;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace RalmeNix.Vote.Convert
{
    /// <summary>
    /// 发布状态转换到文本颜色的转换器，标签使用（发布状态）
    /// </summary>
    public class PublishStatusForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var status = TeachTaskPublishStatus.None;
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                status = (TeachTaskPublishStatus)value;
            }
            string color = "#FFFFFF";
            switch (status)
            {
                case TeachTaskPublishStatus.Publishing:
                    color = "#E88D60";
                    break;
                case TeachTaskPublishStatus.Publish:
                    color = "#68A3DF";
                    break;
                case TeachTaskPublishStatus.Saved:
                    color = "#5AAE72";
                    break;
                case TeachTaskPublishStatus.NoPublish:
                    color = "#898D8E";
                    break;
            }
            // For example, #68A3DF for Publish parses to red 0x68, green 0xA3 and blue 0xDF at
            // full opacity, since a six-digit string carries no alpha.
            var convertedColor = ColorConverter.ConvertFromString(color);
            if (convertedColor != null)
            {
                return new SolidColorBrush((Color)convertedColor);
            }
            return value;
        }

        /// <summary>
        /// Binding back is not supported; null is returned whatever the input.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
