/*
 * Builds a localized count tip for the homework-paper panel from two bound numbers. It formats
 * total minus surplus into a resource string, chosen by whether the surplus is zero. A null or
 * unset input is read as zero.
 */
using System;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;
using System.Windows;

namespace RalmeNix.TeachTaskPlayer.Converts
{
    /// <summary>
    /// 作业纸面板数量提示转换器
    /// </summary>
    public class PaperConutTipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string tipStr = string.Empty;
            // If fewer than two values are bound, the empty string is returned unchanged.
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
                // Example: surplus 2 and total 6 select "PaperSurplusCountTip" with 4. A zero
                // surplus selects "PaperCountTip" with the plain total.
                tipStr = string.Format(LanguageFactory.GetStringByKey((surplusCount == 0) ? "PaperCountTip" : "PaperSurplusCountTip"), totalCount - surplusCount);
            }
            return tipStr;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
