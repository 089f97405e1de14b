/*
 * Turns a bound collection into a border brush for a task tab. A collection with zero or one item
 * gets a #FFCC1E border. Everything else gets a transparent border, including null, a value that
 * is not a collection, and a collection with two or more items. A new brush is built on every
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media;

namespace RalmeNix.TeachTaskPlayer.Converts
{
    /// <summary>
    /// 任务区标签边框颜色转换器
    /// </summary>
    public class TaskBorderBrushConverter : IValueConverter
    {
        /// <summary>
        /// 转换值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The leading 00 alpha makes this default fully transparent, so larger collections
            // show no visible border.
            string colorStr = "#00FFFFFF";
            if (value != null)
            {
                // An IList is also an ICollection, so a list passes both checks below and reaches
                // the same result either way.
                if (value is System.Collections.IList)
                {
                    if ((value as System.Collections.IList).Count <= 1)
                    {
                        colorStr = "#FFCC1E";
                    }
                }
                if (value is System.Collections.ICollection)
                {
                    // Example: an empty or one-item list gives #FFCC1E, while a three-item list
                    // keeps the transparent default.
                    if ((value as System.Collections.ICollection).Count <= 1)
                    {
                        colorStr = "#FFCC1E";
                    }
                }
            }
            object colorobj = ColorConverter.ConvertFromString(colorStr);
            if (colorobj != null)
            {
                return new SolidColorBrush((Color)colorobj);
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// 反转换值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
