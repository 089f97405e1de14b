/*
 * Gives the star width of the incorrect segment in a question's result bar. It reuses
 * QuestionCorrectWidthConverter.GetMinWidth so this segment follows the same minimum-width rule as
 * the correct segment.
 */
using System;
using System.Windows.Data;
using System.Windows;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswer;

namespace RalmeNix.TaskRecord.Converters.WidthConverter
{
    public class QuestinErrorWidthConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var info = value as AllQuestionResultNumInfo;
            if (info == null)
            {
                // The null case and the zero-denominator case return the int 0 rather than a
                // GridLength.
                return 0;
            }
            int incorrectNum,undoNum, totalNum;
            int.TryParse(info.incorrectNum, out incorrectNum);
            int.TryParse(info.undoNum, out undoNum);
            int.TryParse(info.totalNum, out totalNum);
            if ((totalNum + undoNum) == 0)
            {
                return 0;
            }
            // The denominator is totalNum plus undoNum: 8 incorrect with a total of 30 and undo of
            // 10 gives 20, so 20*.
            return QuestionCorrectWidthConverter.GetMinWidth(((double)100 * incorrectNum) / (totalNum + undoNum), GridUnitType.Star);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
