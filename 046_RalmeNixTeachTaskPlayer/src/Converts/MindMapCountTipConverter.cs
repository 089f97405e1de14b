/*
 * Builds a localized mind-map count tip from a surplus count and a total count, formatting total
 * minus surplus into one of two resource strings. A null or unset input counts as zero, so a
 * surplus of zero always selects the plain tip.
 */
using System;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;
using System.Windows;

namespace RalmeNix.TeachTaskPlayer.Converts
{
    /// <summary>
    /// 思维导图面板数量提示转换器
    /// </summary>
    public class MindMapCountTipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string tipStr = string.Empty;
            // Fewer than two bound values leave tipStr empty.
            if (values != null && values.Length >= 2)
            {
                int surplusCount = 0;
                if (values[0] != null && values[0] != DependencyProperty.UnsetValue)
                {
                    surplusCount = System.Convert.ToInt32(values[0]);
                }
                int totalCount = 0;
                if (values[1] != null && values[1] != DependencyProperty.UnsetValue)
                {
                    totalCount = System.Convert.ToInt32(values[1]);
                }
                // Example: surplus 0 and total 4 give the "MindMapCountTip" text with 4. Surplus 1
                // and total 4 give the "MindMapSurplusCountTip" text with 3.
                tipStr = string.Format(LanguageFactory.GetStringByKey((surplusCount == 0) ? "MindMapCountTip" : "MindMapSurplusCountTip"), totalCount - surplusCount);
            }
            return tipStr;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
