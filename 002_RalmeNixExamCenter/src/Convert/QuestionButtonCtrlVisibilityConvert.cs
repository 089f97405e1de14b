/*
 * Decides whether a question area's buttons show by checking up to three bound values in order,
 * where the first rule that applies wins. A true flag hides the buttons, and so does a paper whose
 * isAllowEdit is "0". A Visibility in the third slot is passed through as is, and anything else
 * leaves the buttons Visible.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using RalmeNix.ExamCenter.ViewModel;

namespace RalmeNix.ExamCenter.Convert
{
    /// <summary>
    /// 题目区域按钮是否显示转换器
    /// </summary>
    public class QuestionButtonCtrlVisibilityConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null)
            {
                if (values.Any() && values[0] is bool && (bool)values[0])
                {
                    return Visibility.Collapsed;
                }

                // Slot order is fixed by the MultiBinding; e.g. values {false, paper with
                // isAllowEdit "1", Collapsed} pass both hiding rules and return the third value,
                // Collapsed.
                if (values.Count() > 1 && values[1] is PaperDetailsControlViewModel)
                {
                    var paperInfo = values[1] as PaperDetailsControlViewModel;
                    if (paperInfo != null && paperInfo.PaperInfo != null && paperInfo.PaperInfo.isAllowEdit == "0")
                    {
                        return Visibility.Collapsed;
                    }


                }
                if (values.Count() > 2 && values[2] is Visibility)
                {
                    return values[2];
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
