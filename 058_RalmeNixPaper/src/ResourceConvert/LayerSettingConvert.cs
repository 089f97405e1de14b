/*
 * Builds a layer rule label from two bound values, the first kept as maxLayer and the optional
 * second as startLayer, joined with LanguageKeys text.
 */
using System;
using System.Linq;
using System.Windows.Data;
using RalmeNix.Utils;
using RalmeNix.Paper.Language;

namespace RalmeNix.Paper.ResourceConvert
{
    public class LayerSettingConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Count() > 1)
            {
                string maxLayer = "";
                if (values[0] != null)
                {
                    maxLayer = values[0].ToString();
                }
                string startLayer = "";
                if (values[1] != null)
                {
                    startLayer = values[1].ToString();
                }
                // For values {5, 2} the result is "5 " + cmd_QuestionTo + " 2" +
                // msg_AdvancingRules, with no space before the last key; a null or empty second
                // value drops the cmd_QuestionTo part.
                if (string.IsNullOrEmpty(startLayer))
                {
                    return maxLayer + " " + LanguageFactory.LanguageKeys.msg_AdvancingRules;
                }
                else
                {
                    return maxLayer + " " + LanguageFactory.LanguageKeys.cmd_QuestionTo + " " + startLayer + LanguageFactory.LanguageKeys.msg_AdvancingRules;
                }
                
            }
            // Fewer than two values, or a null array, give an empty string.
            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
