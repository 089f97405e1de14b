/*
 * Builds the upload-failed summary text for a binding, counting the items in an
 * ObservableCollection of BatchResourceData whose Status is UploadFail.
 */
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.ResourceOnline.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace RalmeNix.ResourceOnline.Convert
{
    public class UploadFailedCountConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var resultlist = value as ObservableCollection<BatchResourceData>;
            // If the value is null or is not that collection type, the count is 0. Example: three
            // items, two of them UploadFail, produce the localized failed label, then " 2", then
            // the localized unit word.
            return string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_UploadFaile") + " {0}" + LanguageFactory.LanguageKeys.GlobalLanguage_Individual, resultlist == null ? 0 : resultlist.Count(o => o.Status == FileStatusEnum.UploadFail));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returning null makes the binding one-way only.
            return null;
        }
    }
}
