/*
 * WPF binding converter that turns a bound string into display text: each "<br>" becomes a space
 * and the result goes through SpecialSignConvert.CharsToSign. Null, empty or non-string input
 * gives an empty string, and ConvertBack returns the string unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using static MelroRex.LaunchUtils.StringUtils;

namespace RalmeNix.TaskRecord.Converters
{
    public class HtmlCharsReplaceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value as string;
            if (string.IsNullOrEmpty(text))
            {
                return String.Empty;
            }

            // The replacement runs first, so CharsToSign sees spaces where the breaks were.
            text = text.Replace("<br>", " ");
            text = SpecialSignConvert.CharsToSign(text);

            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string answerResult = value as string;
            if (string.IsNullOrEmpty(answerResult))
            {
                return String.Empty;
            }

            return answerResult;
        }
    }
}
