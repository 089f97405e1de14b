/*
 * Decides whether one unit of a countdown display is shown or collapsed. It reads the bound day,
 * hour, minute and second values, in that order. The converter parameter names which unit is being
 * asked about. The rules leave only the largest non-zero units visible: days with hours, hours
 * with minutes, or minutes with seconds. "ToolTip" is visible while any time remains.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.CustomControls.Converters
{
    public class DateTimeConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null array gives Collapsed. The parameter, however, must not be null, because
            // ToString is called on it without a check.
            if (values == null)
                return Visibility.Collapsed;
            // The "Day" case reads only values[0]. "Hour" reads the first two values, "Minute" the
            // first three, and "Second" and "ToolTip" all four. The multi-binding must therefore
            // supply at least that many values in the order day, hour, minute, second.
            if (parameter.ToString() == "Day")
            {
                // A null or empty value counts as no days. Text that is not a whole number makes
                // Convert.ToInt32 throw.
                if (values[0] == null || string.IsNullOrEmpty(values[0].ToString()))
                    return Visibility.Collapsed;
                else
                {
                    if (System.Convert.ToInt32(values[0]) > 0)
                        return Visibility.Visible;
                    else
                        return Visibility.Collapsed;
                }
            }
            else if (parameter.ToString() == "Hour")
            {
                int day = 0;
                int hour = 0;
                // In this branch and the ones below, a missing or empty entry is left at 0 instead
                // of being parsed.
                if (values[0] != null && !string.IsNullOrEmpty(values[0].ToString()))
                    day = System.Convert.ToInt32(values[0]);
                if (values[1] != null && !string.IsNullOrEmpty(values[1].ToString()))
                    hour = System.Convert.ToInt32(values[1]);
                // Hours are shown whenever there are days or hours. Example: day=1 and hour=0
                // gives Visible, so the day-and-hour pair displays as 1 and 00.
                if (day > 0 || hour > 0)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
            else if (parameter.ToString() == "Minute")
            {
                int day = 0;
                int hour = 0;
                int minute = 0;
                if (values[0] != null && !string.IsNullOrEmpty(values[0].ToString()))
                    day = System.Convert.ToInt32(values[0]);
                if (values[1] != null && !string.IsNullOrEmpty(values[1].ToString()))
                    hour = System.Convert.ToInt32(values[1]);
                if (values[2] != null && !string.IsNullOrEmpty(values[2].ToString()))
                    minute = System.Convert.ToInt32(values[2]);
                // Minutes are hidden as soon as there is at least one day. Example: day=0, hour=2
                // and minute=0 gives Visible. With day=1, the result is Collapsed even if minutes
                // remain.
                if (day <= 0 && (hour > 0 || minute > 0))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }

            else if (parameter.ToString() == "Second")
            {
                int day = 0;
                int hour = 0;
                int minute = 0;
                int second = 0;
                if (values[0] != null && !string.IsNullOrEmpty(values[0].ToString()))
                    day = System.Convert.ToInt32(values[0]);
                if (values[1] != null && !string.IsNullOrEmpty(values[1].ToString()))
                    hour = System.Convert.ToInt32(values[1]);
                if (values[2] != null && !string.IsNullOrEmpty(values[2].ToString()))
                    minute = System.Convert.ToInt32(values[2]);
                if (values[3] != null && !string.IsNullOrEmpty(values[3].ToString()))
                    second = System.Convert.ToInt32(values[3]);
                // Seconds appear only when days and hours are both zero or less. Example: day=0,
                // hour=0, minute=0 and second=5 gives Visible.
                if (day <= 0 && hour <= 0 && (minute > 0 || second > 0))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
            else if (parameter.ToString() == "ToolTip")
            {
                int day = 0;
                int hour = 0;
                int minute = 0;
                int second = 0;
                if (values[0] != null && !string.IsNullOrEmpty(values[0].ToString()))
                    day = System.Convert.ToInt32(values[0]);
                if (values[1] != null && !string.IsNullOrEmpty(values[1].ToString()))
                    hour = System.Convert.ToInt32(values[1]);
                if (values[2] != null && !string.IsNullOrEmpty(values[2].ToString()))
                    minute = System.Convert.ToInt32(values[2]);
                if (values[3] != null && !string.IsNullOrEmpty(values[3].ToString()))
                    second = System.Convert.ToInt32(values[3]);
                // The tooltip stays visible until all four values are zero or less.
                if (day > 0 || hour > 0 || minute > 0 || second > 0)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }

            // A parameter matching none of the five names gives Collapsed.
            return Visibility.Collapsed;
        }

        /// <summary>
        /// The converter supports one-way bindings only, because ConvertBack throws
        /// NotSupportedException.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
