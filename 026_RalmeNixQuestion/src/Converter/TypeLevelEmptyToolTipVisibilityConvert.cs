using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.Question.Converter
{
    /// <summary>The hint under the question-type labels shows only while it has text.</summary>
    public class TypeLevelEmptyToolTipVisibilityConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value as string) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
