/*
 * Turns a record type code into the icon brush for it, for use in WPF bindings. Convert maps the
 * code's string form to an IconTypes value, turns that value into a resource key with
 * EnumUtils.EnumToString, and looks the key up through a temporary element. ConvertBack refuses
 * any reverse conversion.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using RalmeNix.UIResources.Enums;
using System.Windows.Media;
using System.Windows;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourcePush.Converters
{
    /// <summary>
    /// 时间类型转换成图片
    /// </summary>
    public class RecordTypeImageConverter : IValueConverter
    {
        /// <summary>
        /// 时间类型转换成图片
        /// </summary>
        /// <param name="value">时间类型</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">区域</param>
        /// <returns>类型</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            string recordType = value.ToString();
            // The new element has no parent and is used only for TryFindResource, so the lookup
            // falls through to application and theme resources rather than any window's resources.
            FrameworkElement test = new FrameworkElement();
            // Play is the fallback: any code not listed below, such as "5", keeps it.
            IconTypes recordIcon = IconTypes.Play;
            switch (recordType)
            {
                case "16":
                    recordIcon = IconTypes.Preview;
                    break;
                case "9":
                    recordIcon = IconTypes.Discuss;
                    break;
                case "2":
                    recordIcon = IconTypes.TestPaper;
                    break;
                case "19":
                    recordIcon = IconTypes.Game;
                    break;
                case "20":
                    recordIcon = IconTypes.MindMap;
                    break;
                case "8":
                    recordIcon = IconTypes.Other;
                    break;
                case "22":
                    recordIcon = IconTypes.MicroClass;
                    break;
            }
            // A key with no matching resource yields null, so the binding gets no brush; the cast
            // expects any resource that is found to be a VisualBrush.
            return (VisualBrush)test.TryFindResource(EnumUtils.EnumToString(recordIcon));
        }

        /// <summary>
        /// 不可逆出
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="targetType">类型</param>
        /// <param name="parameter">附加参数</param>
        /// <param name="culture">本地化信息</param>
        /// <returns>异常</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw (new NotSupportedException());
        }
    }
}
