/*
 * Picks the label for a vote's type from two bound flags. When the first value is false, missing
 * or unset, the score-type text is returned. Otherwise the second value selects the single-select
 * or multiple-select text, each read from the global language factory by key.
 */
using RalmeNix.GlobalLanguage;
using System;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.Vote.Convert
{
    /// <summary>
    /// 按钮显示状态转换方法
    /// </summary>
    public class IsChoiseBrowseConverter : IMultiValueConverter
    {
        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="values">转换类型</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter,System.Globalization.CultureInfo culture)
        {
            var isChoice = false;
            if (values != null && values[0] != DependencyProperty.UnsetValue)
            { isChoice = System.Convert.ToBoolean(values[0]); }
            if (!isChoice)
            {
                return LanguageFactory.GetStringByKey("GlobalLanguage_ScoreType");
            }

            var multi = false;
            // Reached only when the first value was true, so the array is non-null here; an unset
            // second value falls back to single select.
            if(values[1] != DependencyProperty.UnsetValue)
            {
                multi = System.Convert.ToBoolean(values[1]);
            }

            if (!multi)
            {
                return LanguageFactory.GetStringByKey("GlobalLanguage_SingleSelect");
            }
            else
            {
                return LanguageFactory.GetStringByKey("GlobalLanguage_MultipleSelect");
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
