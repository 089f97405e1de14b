/*
 * Decides whether the no-encryption picture marker shows, from a boolean flag and a push format
 * code string. The marker is Visible only when the flag is true and the format is set and not "4".
 * Every other combination collapses it, including fewer than two values.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;

namespace RalmeNix.ResourcePush.Converters
{
    /// <summary>
    /// 根据无加密图片和推送格式类型判断图片的显示或隐藏
    /// </summary>
    public class NoEncryptPicToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Count() > 1)
            {
                if (values[0] == DependencyProperty.UnsetValue && values[1] == DependencyProperty.UnsetValue)
                {
                    return Visibility.Collapsed;
                }
                // 如果无加密图片标记无效
                if (values[0] == DependencyProperty.UnsetValue || !(values[0] is bool))
                {
                    return Visibility.Collapsed;
                }
                // 如果是发布格式类型
                if (values[1] == DependencyProperty.UnsetValue || (string)values[1] == "4")
                {
                    return Visibility.Collapsed;
                }
                // 如果是无加密图片类型，并且不是发布格式类型
                if ((bool)values[0] && (string)values[1] != "4")
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[0];
        }
    }

}
