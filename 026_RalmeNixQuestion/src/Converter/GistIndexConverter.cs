/*
 * Builds a gist heading from the localized Question_Gist text, the bound value and a full-width
 * colon. A null, empty or non-string value is shown as number 1, and ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using RalmeNix.Question.Language;

namespace RalmeNix.Question.Converter
{
    public class GistIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var data = value as string;
            return string.IsNullOrEmpty(data) ? $"{LanguageFactory.LanguageKeys.Question_Gist}1：" : $"{LanguageFactory.LanguageKeys.Question_Gist}{data}：";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
