using System;
using System.Globalization;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.TaskRecord.Converters
{
    /// <summary>
    /// An answer duration in seconds, given as a string, as "mm:ss" ("hh:mm:ss" from one hour on);
    /// a non-string or empty value shows "00:00", any other text the "answered" text.
    /// </summary>
    public class StringToTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string) || string.IsNullOrEmpty((string)value))
            {
                return "00:00";
            }
            int seconds;
            if (!int.TryParse((string)value, out seconds) || seconds < 0)
            {
                return LanguageFactory.LanguageKeys.GlobalLanguage_Answered;
            }
            TimeSpan time = new TimeSpan(0, 0, seconds);
            string text = time.ToString();
            return time.Hours == 0 ? text.Substring(text.IndexOf(':') + 1) : text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
