/*
 * Gives the star width of the unapproved segment of a question's result bar. The denominator
 * depends on the isSubjective flag, and the result is clamped through
 * QuestionCorrectWidthConverter.GetMinWidth.
 */
using System;
using System.Windows.Data;
using System.Windows;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswer;

namespace RalmeNix.TaskRecord.Converters.WidthConverter
{
    public class QuestionUnApprovedConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var info = value as AllQuestionResultNumInfo;
            if (info == null)
            {
                return 0;
            }
            int correctNum, incorrectNum, undoNum, totalNum,unApprovedNum;
            int.TryParse(info.correctNum, out correctNum);
            int.TryParse(info.incorrectNum, out incorrectNum);
            int.TryParse(info.undoNum, out undoNum);
            int.TryParse(info.totalNum, out totalNum);
            int.TryParse(info.unApproved, out unApprovedNum);
            // When isSubjective is "0", the share is unApproved over totalNum plus undoNum, as for
            // the correct and incorrect segments. For example, 4 unapproved with a total of 30 and
            // undo of 10 gives 10*.
            if (info.isSubjective == "0")
            {
                if ((totalNum + undoNum) == 0)
                {
                    return 0;
                }
                return QuestionCorrectWidthConverter.GetMinWidth(((double)100 * unApprovedNum) / (totalNum + undoNum), GridUnitType.Star);
            }
            // Any other isSubjective value, including null, divides by the sum of the four
            // category counts instead: correct 5, unapproved 3, incorrect 1 and undo 1 give 30*.
            int sum = correctNum + unApprovedNum + incorrectNum + undoNum;
            if (sum==0)
            {
                return  0;
            }
            return QuestionCorrectWidthConverter.GetMinWidth(((double)100 * unApprovedNum) / sum, GridUnitType.Star);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
