using System;
using System.Globalization;
using System.Windows.Data;

namespace RalmeNix.Question.Converter
{
    /// <summary>
    /// The "answer order not restricted" box of a question and its sequenceRelated flag: checked
    /// only when the flag is "0" (as 005's question detail shows it); checking writes "0",
    /// unchecking "1".
    /// </summary>
    public class LimitAnswerOrderConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, "0");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, true) ? "0" : "1";
        }
    }
}
