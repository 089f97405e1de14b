namespace RalmeNix.Question.Converter
{
    using MelroRex.LaunchUtils;
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Visible only when the first value equals the string "7" and the second value is true. Equals
    /// compares the string value, so an int 7 does not match.
    /// </summary>
    public class LevelLabelIdToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two bound values collapses the element instead of indexing past the end.
            if (CollectionUtils.IsEmpty(values) || values.Length < 2)
            {
                return Visibility.Collapsed;
            }

            // The second value must be a boxed bool true; UnsetValue, null or any other value
            // collapses the element. The && only skips the check when the first value is not "7".
            return Equals(values[0], "7") && Equals(values[1], true) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
