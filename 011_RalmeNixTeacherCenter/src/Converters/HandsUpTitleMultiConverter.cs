/*
 * Builds the hands-up title line from three bound values: an int round number, a count string and
 * a time string. If any check fails, a localized format is filled with defaults (1, "0", current
 * time); otherwise a fixed format string is used. ConvertBack returns null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using RalmeNix.GlobalLanguage;

namespace RalmeNix.TeacherCenter.Converters
{
    /// <summary>
    /// 自动定位弹出框显示
    /// </summary>
    public class HandsUpTitleMultiConverter : IMultiValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int type = 1;
            string num = "0";
            string date = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            if (values == null || values == DependencyProperty.UnsetValue || values.Length < 3
                || !(values[0] is int) || (values[2] != null && !(values[2] is string)))
            {
                return string.Format(LanguageFactory.GetStringByKey("TeacherCenter_HandsUpFormat"),type,num,date);
            }
            // Casts: values[0] is a boxed int and values[2] a string or null, as checked
            // above.
            type = (int)values[0];
            // If values[1] is not a string, num becomes null, which string.Format renders as empty
            // text.
            num = values[1] as string;
            // A null or empty time string falls back to the current time, formatted to the minute,
            // e.g. "2024-05-01 09:30".
            date = string.IsNullOrEmpty((string)values[2]) ? DateTime.Now.ToString("yyyy-MM-dd HH:mm") : (string)values[2];

            return string.Format("第{0}次/正在进行/抢答{1}人/抢答时间:{2}", type, num, date);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
