/*
 * Gives the star width of the undo segment of a question's result bar. It chooses the denominator
 * by the isSubjective flag and clamps through QuestionCorrectWidthConverter.GetMinWidth like the
 * other segments.
 */
using System;
using System.Windows.Data;
using System.Windows;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswer;

namespace RalmeNix.TaskRecord.Converters.WidthConverter
{
    public class QuestionUndoWidthConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var info = value as AllQuestionResultNumInfo;
            if (info == null)
            {
                return 0;
            }
            int correctNum, incorrectNum, undoNum, totalNum, unApprovedNum;
            int.TryParse(info.correctNum, out correctNum);
            int.TryParse(info.incorrectNum, out incorrectNum);
            int.TryParse(info.undoNum, out undoNum);
            int.TryParse(info.totalNum, out totalNum);
            int.TryParse(info.unApproved, out unApprovedNum);
            if (info.isSubjective=="0")
            {
                if ((totalNum + undoNum) == 0)
                {
                    return 0;
                }
                // With isSubjective "0", undo 10 and a total of 30 give 100*10/40 = 25, so 25*.
                // Undo 1 with a total of 39 gives 2.5, which is raised to 6*.
                return QuestionCorrectWidthConverter.GetMinWidth(((double)100 * undoNum) / (totalNum + undoNum), GridUnitType.Star);
            }
            // For other flag values the denominator is the four-count sum, so a question with
            // every count at zero gets the int 0 rather than a GridLength.
            int sum = correctNum + unApprovedNum + incorrectNum + undoNum;
            if (sum==0)
            {
                return 0;
            }
            return QuestionCorrectWidthConverter.GetMinWidth(((double)100 * undoNum) / sum, GridUnitType.Star);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
