/*
 * Picks a translucent background brush for a TeachTaskPublishStatus value. Each of the four listed
 * statuses maps to its own fixed color string, and any other status keeps the fallback string. The
 * string is parsed into a Color and wrapped in a new SolidColorBrush. ConvertBack returns null.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Globalization;
using RalmeNix.Vote.Service;
using AddinService.Enum.TeachTask;

namespace RalmeNix.Vote.Convert
{
    public class PublishStatusBackgroundConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or unset binding value leaves the enum's zero value, which then goes through
            // the same switch as a real status.
            TeachTaskPublishStatus publishStatus = default(TeachTaskPublishStatus);
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                // The bound value must be a boxed TeachTaskPublishStatus, since this unboxing cast
                // throws InvalidCastException for any other type.
                publishStatus = (TeachTaskPublishStatus)value;
            }
            string backgroundColorString = "#3FFFFFFF";
            switch (publishStatus)
            {
                case TeachTaskPublishStatus.PublishedNoStart:
                    backgroundColorString = "#3FEFB25B";
                    break;
                case TeachTaskPublishStatus.Publishing:
                    backgroundColorString = "#3F7FBDE9";
                    break;
                case TeachTaskPublishStatus.Published:
                    backgroundColorString = "#3F77C46D";
                    break;
                case TeachTaskPublishStatus.CannotPublish:
                    backgroundColorString = "#3FA5B7C7";
                    break;
            }
            // ColorConverter parses the hex string into a boxed Color; if that yields null, the
            // original value is returned instead of a brush.
            object brushColor = ColorConverter.ConvertFromString(backgroundColorString);
            if (brushColor != null)
            {
                return new SolidColorBrush((Color)brushColor);
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
