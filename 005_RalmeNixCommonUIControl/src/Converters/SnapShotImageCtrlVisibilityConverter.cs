/*
 * Decides whether the text display or the image display of a student's answer is visible; the
 * converter parameter names which one is asked about. Question types "8" and "4" that have an
 * answer but no snapshot URL show the text, and every other case shows the image.
 * SubjectivityAnswerConvert builds the shown text under the same condition, and SnapShotUrlConvert
 * supplies the image source.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AddinService.Model.Paper;
using static RalmeNix.JsonModel.Paper.QuestionAnswerStats.GetQuestionAnswerStatsResp;

namespace RalmeNix.CommonUIControl.Converters
{
    public class SnapShotImageCtrlVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Missing values, wrong item types or a non-string parameter collapse the control, so
            // both displays stay hidden until the bindings resolve.
            if (values == null || values.Count() < 2)
            {
                return Visibility.Collapsed;
            }
            if (!(values[0] is UserAnswerInfo))
            {
                return Visibility.Collapsed;
            }
            if(!(values[1] is PaperStaticViewModelBase))
            {
                return Visibility.Collapsed;
            }
            if(!(parameter is string))
            {
                return Visibility.Collapsed;
            }


            string ctrlTypeName = parameter.ToString();
            var stu = values[0] as UserAnswerInfo;
            var model = values[1] as PaperStaticViewModelBase;

            // Example: questionType "4", an empty snapShotUrl and answer "x" make "Text" Visible
            // and "Image" Collapsed. With a snapshot URL present, the two swap.
            if ((model.QestionResultNumInfo.questionType == "8" || model.QestionResultNumInfo.questionType == "4") && string.IsNullOrEmpty(stu.snapShotUrl) 
                && !string.IsNullOrEmpty(stu.answer))
            {
                if (ctrlTypeName == "Text")
                {
                    return System.Windows.Visibility.Visible;
                }
                else if (ctrlTypeName == "Image")
                {
                    return System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                if(ctrlTypeName=="Text")
                {
                    return System.Windows.Visibility.Collapsed;
                }
                else if (ctrlTypeName == "Image")
                {
                    return System.Windows.Visibility.Visible;
                }
              
            }

            // A parameter other than "Text" or "Image" lands here and stays visible.
            return System.Windows.Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
