/*
 * Turns an upload status into localized progress text, looked up by resource key through
 * LanguageFactory, for the waiting, uploading and two media-conversion states.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using AddinService.Enum;
using AddinService.Enum.ResourceUpload;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.ResourceCenter.Converter
{
    public class UpLoadProgressTxtConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Null or unset input gives an empty string instead of passing the value through as
            // the colour converter does.
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return string.Empty;
            }

            // Values that are not the enum become NotDone, which has no text, so they also give an
            // empty string.
            var enValue = value is UpLoadStatus
                              ? (UpLoadStatus)value
                              : UpLoadStatus.NotDone;

            if (enValue == UpLoadStatus.UploadWating)
            {
                return LanguageFactory.GetStringByKey("ResourceCenter_WatingForUpload");
            }
            if (enValue == UpLoadStatus.Uploading)
            {
                return LanguageFactory.GetStringByKey("ResourceCenter_UpLoading");
            }
            if (enValue == UpLoadStatus.Three_Waiting)
            {
                return LanguageFactory.GetStringByKey("ResourceCenter_WatingForMediaCoverttering");
            }
            if (enValue == UpLoadStatus.Three_Converting)
            {
                return LanguageFactory.GetStringByKey("ResourceCenter_MediaConvertering");
            }
            // Every other status, such as NotDone, shows no text.
            return string.Empty;
            
        }

        /// <summary>
        /// One-way only: converting back always yields an empty string.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
