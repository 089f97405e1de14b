/*
 * Builds the label that says which materials were sent back, from three "0"/"1" flag strings for
 * standard answer, correction and question analysis. Each flag set to "1" appends its localized
 * name in that fixed order. Names are separated by "、" when the current language is zh_CN and by "
 * / " otherwise, and the whole list is prefixed with the localized sent-back text.
 */
using System;
using System.Windows.Data;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using AddinService.Enum;

namespace RalmeNix.TaskRecord.Converters
{
    public class RebackTextMultiConverter:IMultiValueConverter
    {
        #region IMultiValueConverter 成员

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null||values.Length<3)
            {
                return string.Empty;
            }
            var isBackAnswer = values[0] as string;
            var isBackAppraise = values[1] as string;
            var isBackQuestion = values[2] as string;
            // Any missing or empty flag hides the label entirely, even when the other flags are
            // "1".
            if (string.IsNullOrEmpty(isBackAnswer) || string.IsNullOrEmpty(isBackAppraise) || string.IsNullOrEmpty(isBackQuestion))
            {
                return string.Empty;
            }
            if (isBackAnswer == "0" && isBackAppraise == "0" && isBackQuestion == "0")
            {
                return string.Empty;
            }
            // isNeedSplit records that a name was already written, so a separator goes only
            // between names and never before the first one.
            var isNeedSplit = false;
            var result = "";
            if (isBackAnswer == "1")
            {
                result += LanguageFactory.LanguageKeys.GlobalLanguage_StandardAnswer;
                isNeedSplit = true;
            }
            if (isBackAppraise == "1")
            {
                if (isNeedSplit)
                {
                    result += BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() ==
                              LanguageType.zh_CN ? "、" : " / ";
                }
                result += LanguageFactory.LanguageKeys.GlobalLanguage_Correction;
                isNeedSplit = true;
            }
            if (isBackQuestion == "1")
            {
                if (isNeedSplit)
                {
                    result += BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() ==
                              LanguageType.zh_CN ? "、" : " / ";
                }
                result += LanguageFactory.LanguageKeys.GlobalLanguage_QusetionAnalysis;
            }
            // Flags other than "0" and "1" add no name, so if none is "1" but not all are "0", the
            // label is just the sent-back prefix.
            result = LanguageFactory.LanguageKeys.GlobalLanguage_SentBack+result;
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
