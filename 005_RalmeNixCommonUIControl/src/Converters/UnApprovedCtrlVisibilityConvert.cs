/*
 * Decides whether a control tied to the unapproved count of one question result is visible. Any
 * value that is not an AllQuestionResultNumInfo is collapsed. The question type and the auto-mark
 * flag decide whether the count matters or the control always shows.
 */
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswer;
using System;
using System.Windows;
using System.Windows.Data;


namespace RalmeNix.CommonUIControl.Converters
{
    public class UnApprovedCtrlVisibilityConvert : IValueConverter
    {
        private bool HasNoUnApprovedStudent(string unApprovedNum)
        {
            // Null, empty or exactly "0" counts as none. Any other text, such as "00" or "3",
            // counts as some.
            if (string.IsNullOrEmpty(unApprovedNum))
                return true;
            return Equals(unApprovedNum, "0");
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            AllQuestionResultNumInfo question = null;
            if (value is AllQuestionResultNumInfo)
            {
                question = value as AllQuestionResultNumInfo;
            }
            //小题 为空的时候直接返回不显示
            if (question == null)
            {
                return Visibility.Collapsed;
            }

            // Types "1", "2", "3" and "8" show the control only while the count is not none. Type
            // "4" does the same when isAutoMark is "1" and otherwise always shows it. Type "7" and
            // every other type always show it.
            switch (question.questionType)
            {
                case "1":
                case "2":
                case "3":
                case "8":
                    return HasNoUnApprovedStudent(question.unApproved) ? Visibility.Collapsed : Visibility.Visible;
                case "4":
                    if (question.isAutoMark == "1")//客观题
                    {
                        return HasNoUnApprovedStudent(question.unApproved) ? Visibility.Collapsed : Visibility.Visible;
                    }
                    else//主观题
                    {
                        return Visibility.Visible;
                    }
                case "7":
                default:
                    return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
