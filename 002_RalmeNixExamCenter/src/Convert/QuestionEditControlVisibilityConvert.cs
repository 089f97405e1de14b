/*
 * Decides whether the question edit area shows, using the same first-match scheme as the button
 * converter but with five slots. A true flag in slot 0 or slot 2, the string "0" in slot 1, or a
 * paper whose isAllowEdit is "0" in slot 3 hides the area. A Visibility in slot 4 is returned
 * unchanged, and otherwise the result is Visible.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using RalmeNix.ExamCenter.ViewModel;

namespace RalmeNix.ExamCenter.Convert
{
    /// <summary>
    /// 题目编辑区显示隐藏转换器
    /// </summary>
    public class QuestionEditControlVisibilityConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Any())
            {
                if (values[0] is bool && (bool)values[0])
                {
                    return Visibility.Collapsed;
                }

                // Slot 1 must be exactly the string "0"; an int 0 fails the type test and "00"
                // fails the equality test, so both fall through to the next rule.
                if (values.Length > 1 && values[1] is string && ((string)values[1]) == "0")
                {
                    return Visibility.Collapsed;
                }

                if (values.Length > 2 && values[2] is bool && (bool)values[2])
                {
                    return Visibility.Collapsed;
                }

                if (values.Length > 3 && values[3] is PaperDetailsControlViewModel)
                {
                    var paperInfo = values[3] as PaperDetailsControlViewModel;
                    if (paperInfo != null && paperInfo.PaperInfo != null && paperInfo.PaperInfo.isAllowEdit == "0")
                    {
                        return Visibility.Collapsed;
                    }


                }

                if (values.Count() > 4 && values[4] is Visibility)
                {
                    return values[4];
                }
            }
            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
