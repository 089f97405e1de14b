/*
 * Maps an upload status to the localized message shown next to a file, looking each text up by
 * resource key. Failure states get their specific error text. CanPush and FileError share the
 * re-upload text, HadUpLoaded gets the success text, and any other status gets the
 * illegal-resource text.
 */
using System;
using System.Windows.Data;
using AddinService.Enum.ResourceUpload;
using System.Windows;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.ResourceCenter.Converter
{
    /// <summary>
    /// 根据状态枚举值，转换为相应文本
    /// </summary>
    public class UpLoadErrorTextConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                // Null or unset returns an empty string rather than the illegal-resource text, so
                // nothing is shown until a status is bound.
                return string.Empty;
            }

            // A non-status value is read as NoUpLoad, so it ends at the illegal-resource fallback.
            var result = value is UpLoadStatus ? (UpLoadStatus)value : UpLoadStatus.NoUpLoad;
            if (result == UpLoadStatus.NullFile)
            {
                return LanguageFactory.GetStringByKey("GlobalLanguage_NullFile");
              
            }
            else if (result == UpLoadStatus.SizeError)
            {
                return LanguageFactory.GetStringByKey("GlobalLanguage_FileUp_SizeError");
                
            }
            else if (result == UpLoadStatus.FileProtection)
            {
                return LanguageFactory.GetStringByKey("GlobalLanguage_FileProtection");
                
            

            }
            else if (result == UpLoadStatus.UpLoadFailedResourceOccupied)
            {
                return LanguageFactory.GetStringByKey("GlobalLanguage_FileStatusOccupyErr");

            }
            else if (result == UpLoadStatus.TypeError)
            {

                return LanguageFactory.GetStringByKey("GlobalLanguage_FileUp_TypeError");
                

            }
            else if (result == UpLoadStatus.MediaConverterFailed)
            {

                return LanguageFactory.GetStringByKey("ResourceCenter_TranscodingFailure");


            }
            else if (result == UpLoadStatus.CanPush || result == UpLoadStatus.FileError)
            {
                // These are the same two statuses that UpLoadErrorTextColorConverter paints in
                // #1786E6.
                return LanguageFactory.GetStringByKey("ResourceCenter_ReUpLoad");
            }

            else if (result == UpLoadStatus.HadUpLoaded)
            {
                return LanguageFactory.GetStringByKey("ResourceCenter_UpLoadSucceed");
            }
            // Reached for NoUpLoad and for any status not listed above.
            return LanguageFactory.GetStringByKey("ResourceCenter_IllegalResource");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
