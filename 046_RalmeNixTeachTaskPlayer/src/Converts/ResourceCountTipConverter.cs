/*
 * Builds a localized resource-panel count tip from a surplus count and a total count. The
 * difference between them is formatted into one of two resource strings, picked by whether the
 * surplus is zero. Null or unset inputs count as zero.
 */
using System;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;
using System.Windows;

namespace RalmeNix.TeachTaskPlayer.Converts
{
    /// <summary>
    /// 资源面板数量提示转换器
    /// </summary>
    public class ResourceCountTipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string tipStr =string.Empty;
            // With fewer than two bound values the tip stays the empty string.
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
                // Example: surplus 0 and total 7 give "ResourceCountTip" with 7. Surplus 3 and
                // total 7 give "ResourceSurplusCountTip" with 4.
                tipStr = string.Format(LanguageFactory.GetStringByKey((surplusCount == 0) ? "ResourceCountTip" : "ResourceSurplusCountTip"), totalCount - surplusCount);
            }
            return tipStr;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
