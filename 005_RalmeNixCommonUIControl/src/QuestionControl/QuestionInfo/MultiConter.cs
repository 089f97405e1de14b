/*
 * Two one-way multi-value converters turn a pair of booleans into a Visibility. Each converter
 * needs at least two values, and any non-null value must be a bool or the cast throws. The first
 * shows its target only when value 0 is true and value 1 is not. The second shows its target only
 * when both are true. Any other input, including null or fewer than two values, gives Collapsed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
    public class CheckOrRadionButtonVisiblity : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && !(values.Count() < 2))
            {
                // Both true collapses, so this converter and the one below never show their
                // targets for the same pair.
                if ((values[0] != null && (bool) values[0]) && (values[1] != null && (bool) values[1]))
                {
                    return Visibility.Collapsed;
                }
                if (values[0] != null && (bool) values[0])
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Returning null makes binding back to the sources impossible, so bindings must be
        /// one-way.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class StudentAnswerCheckOrRadionButtonVisiblity : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && !(values.Count() < 2))
            {
                if ((values[0] != null && (bool)values[0]) && (values[1] != null && (bool)values[1]))
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
