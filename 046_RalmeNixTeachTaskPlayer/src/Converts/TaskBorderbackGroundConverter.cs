/*
 * Turns a bound collection into a background brush for a task tab. A collection holding zero or
 * one item is filled with #FFEEB6. Null, a non-collection value and a collection of two or more
 * items all get a transparent fill. The same count rule drives the matching border converter.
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
    /// 任务区标签背景色转换器
    /// </summary>
    public class TaskBorderbackGroundConverter : IValueConverter
    {
        #region IValueConverter 成员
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
            // The 00 alpha in this default is fully transparent, so only small collections get a
            // visible fill.
            string colorStr = "#00FFFFFF";
            if (value != null)
            {
                // An IList is also an ICollection, so a list meets both checks below and gets the
                // same color from each.
                if (value is System.Collections.IList)
                {
                    if ((value as System.Collections.IList).Count <= 1)
                    {
                        colorStr = "#FFEEB6";
                    }
                }
                if (value is System.Collections.ICollection)
                {
                    // Example: a collection with one item is filled with #FFEEB6, while one with
                    // four items stays transparent.
                    if ((value as System.Collections.ICollection).Count <= 1)
                    {
                        colorStr = "#FFEEB6";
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

        #endregion
    }
}
