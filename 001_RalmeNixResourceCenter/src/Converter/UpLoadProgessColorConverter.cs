/*
 * Maps an upload status to a brush for a progress display. Waiting or uploading gets one colour
 * and every other status gets another, while null or unset input passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using AddinService.Enum;
using AddinService.Enum.ResourceUpload;

namespace RalmeNix.ResourceCenter.Converter
{
    public class UpLoadProgessColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return value;
            }

            // A value that is not an UpLoadStatus is treated as NotDone, so it gets the second
            // colour.
            var enValue = value is UpLoadStatus
                              ? (UpLoadStatus)value
                              : UpLoadStatus.NotDone;

            if (enValue == UpLoadStatus.UploadWating || enValue == UpLoadStatus.Uploading)
            {
                // A new brush is built from the hex colour string on each call.
                var uploadingColor = ColorConverter.ConvertFromString("#38A9F9");
                if (uploadingColor != null)
                {
                    return new SolidColorBrush((Color)uploadingColor);
                }
                return null;
            }

            var color = ColorConverter.ConvertFromString("#F3A42D");
            if (color != null)
            {
                return new SolidColorBrush((Color)color);
            }
            return null;
        }

        /// <summary>
        /// One-way only: converting back always yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return null;
        }
    }
}
