/*
 * Formats an option's share of votes together with the number of students who chose it. The first
 * bound value is a ratio and the second a collection of messageReport entries, giving text such as
 * "25% (3人)". The result is empty when fewer than two values are bound or either one is unset.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using RalmeNix.GlobalLanguage;
using RalmeNix.Vote.Service;
using RalmeNix.JsonModel.Topic;
using RalmeNix.BusinessCommon.ServerConfig;
using System.Collections.ObjectModel;

namespace RalmeNix.Vote.Convert
{
    public class VoteItemPecentConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员

        /// <summary>
        /// 返回选项的百分比及人数
        /// 传递进来两个数值：1.选择答案的比例，2.Items:学生的列表
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double percent = 0;
            string Num = "0";
            string text = "";
            if (values != null && values.Length >= 2)
            {
                if (values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue)
                {
                    percent = System.Convert.ToDouble(values[0]);
                    percent *= 100;

                    // Anything other than an ObservableCollection of messageReport leaves the
                    // count at "0".
                    ObservableCollection<messageReport> items = values[1] as ObservableCollection<messageReport>;
                    if (items != null)
                    {
                        Num = items.Count.ToString();
                    }
                    // The percentage uses default double formatting with no rounding, so
                    // fractional ratios can show many decimal places.
                    text = String.Format("{0}% ({1}人)", percent, Num);
                }
                else
                {
                    return text;
                }
            }

            return text;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
