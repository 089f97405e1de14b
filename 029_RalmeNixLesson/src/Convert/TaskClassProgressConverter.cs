/*
 * Converts an element into a Visibility from the Tag of its ancestor Grid named mainGrid. Tag "3"
 * or "4" shows the element when there is no parameter or the parameter is "rel". The parameter
 * "nor" inverts this, and any other parameter collapses it.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.Lesson.Convert
{
    public class TaskClassProgressConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            FrameworkElement element = value as FrameworkElement;
            Grid taskParent = VisualTreeUtils.GetParentObject<Grid>(element, "mainGrid");
            object obj = taskParent.Tag;

            if (parameter == null || string.IsNullOrEmpty(parameter.ToString()))
            {
                // Equals compares against strings, so Tag must hold the string "3" or "4"; an int
                // 3 would not match and the element would collapse.
                if (obj.Equals("3") || obj.Equals("4"))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
            else if (parameter.Equals("nor"))
            {
                if (obj.Equals("3") || obj.Equals("4"))
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
            else if (parameter.Equals("rel"))
            {
                if (obj.Equals("3") || obj.Equals("4"))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
            // Reached for any non-empty parameter other than "nor" or "rel".
            return
                    Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
