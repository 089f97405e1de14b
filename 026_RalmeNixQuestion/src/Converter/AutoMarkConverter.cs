using System;
using System.Globalization;
using System.Windows.Data;

namespace RalmeNix.Question.Converter
{
    /// <summary>
    /// The "single answer" box of a question and its isautomark flag: checked unless the flag is "0"
    /// (as 005's question detail shows it); checking writes "1", unchecking "0".
    /// </summary>
    public class AutoMarkConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !Equals(value, "0");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, true) ? "1" : "0";
        }
    }
}
