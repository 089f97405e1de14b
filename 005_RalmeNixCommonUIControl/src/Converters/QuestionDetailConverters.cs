using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.CommonUIControl.Converters
{
    /// <summary>
    /// The score beside a question's title (QuestionDetailControl): "(Score: 5)"; nothing without a score.
    /// </summary>
    public class QuestionScoreConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var score = value as string ?? value?.ToString();
            if (string.IsNullOrWhiteSpace(score)) return string.Empty;
            return Language.LanguageFactory.LanguageKeys.CommonUIControl_Score1 + score + ")";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// The question's type-level name beside its title, in brackets: "[Easy]"; nothing without one.
    /// </summary>
    public class QuestionTypeLevelNameConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = value as string ?? value?.ToString();
            return string.IsNullOrWhiteSpace(name) ? string.Empty : "[" + name + "]";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// The "sent back" marks of a question's answer and analysis: shown when IsSendBackAnswer /
    /// IsSendBackNote is "1" (or true).
    /// </summary>
    public class SendBackAnswerOrNoteVisibilityConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value?.ToString();
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
