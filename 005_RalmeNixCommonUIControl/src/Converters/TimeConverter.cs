/*
 * Shortens a timestamp string of the form yyyy-MM-dd HH:mm..., depending on how close it is to the
 * current system time.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using RalmeNix.BusinessCommon;


namespace RalmeNix.CommonUIControl.Converters
{
    public class TimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                string time = value.ToString();
                int index1 = time.IndexOf('-');
                int index2 = time.LastIndexOf('-');

                string year = time.Substring(0, index1);
                string month = time.Substring(index1 + 1, 2);
                // Leading zeros are dropped so that month and day compare equal to the current
                // date's int-to-string values; for example, "03" becomes "3".
                if (month[0] == '0')
                    month = month.Remove(0, 1);

                string day = time.Substring(index2 + 1, 2);
                if (day[0] == '0')
                    day = day.Remove(0, 1);

                DateTime now = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                // For yyyy-MM-dd HH:mm:ss, index1 is 4 and index2 is 7. Today gives Substring(11,
                // 5), the HH:mm part. The current year gives Substring(5, 11), which is MM-dd
                // HH:mm. Any other year gives Substring(2, 14), which is yy-MM-dd HH:mm.
                if (year == now.Year.ToString() && month == now.Month.ToString() && day == now.Day.ToString())
                {
                    return time.Substring(index2 + 4, 5);
                }
                if (year == now.Year.ToString())
                {
                    return time.Substring(index1 + 1, 11);
                }
                return time.Substring(2, 14);
            }
            else
                return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
