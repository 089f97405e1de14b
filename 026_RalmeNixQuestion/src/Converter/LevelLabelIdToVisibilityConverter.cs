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

            // The cast assumes the second value is a bool; UnsetValue or null there throws
            // InvalidCastException or NullReferenceException during binding. The && only skips the
            // cast when the first value is not "7".
            return Equals(values[0], "7") && (bool)values[1] ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
