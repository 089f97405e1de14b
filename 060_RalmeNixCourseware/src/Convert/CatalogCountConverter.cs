/*
 * Turns a count into a bracketed label for display, hides it when the count is zero, and adds a
 * localized unit suffix for languages other than English.
 */
using System;
using System.Windows.Data;
using AddinService.Enum;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.Courseware.Convert
{
    public class CatalogCountConverter:IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // For example, "12" gives "(12)" under en_US and "(12" plus the
                // GlobalLanguage_Individual text plus ")" otherwise. Equals compares against the
                // string "0", so a boxed integer 0 still shows as "(0)".
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType()==LanguageType.en_US)
                    return value.Equals("0") ? "" : "(" + value + ")";
                else      //增加国际化
                    return value.Equals("0") ? "" : "(" + value + LanguageFactory.LanguageKeys.GlobalLanguage_Individual + ")";
            }
            else
                return "";
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
