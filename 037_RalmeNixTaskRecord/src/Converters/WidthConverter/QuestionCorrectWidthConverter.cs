/*
 * Gives the star width of the correct segment in a question's result bar from the count strings of
 * AllQuestionResultNumInfo. The class also hosts GetMinWidth, the clamp that the incorrect, undo
 * and unapproved width converters also call.
 */
using System;
using System.Windows.Data;
using System.Windows;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswer;

namespace RalmeNix.TaskRecord.Converters.WidthConverter
{
    public class QuestionCorrectWidthConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var info = value as AllQuestionResultNumInfo;
            if (info==null)
            {
                return 0;
            }
            int correctNum, undoNum, totalNum;
            int.TryParse(info.correctNum, out correctNum);
            int.TryParse(info.undoNum, out undoNum);
            int.TryParse(info.totalNum, out totalNum);
            if ((totalNum + undoNum)==0)
            {
                return 0;
            }
            // The width is the correct count over totalNum plus undoNum, times 100: 20 correct
            // with a total of 30 and undo of 10 gives 50*.
            return GetMinWidth(((double)100 * correctNum) / (totalNum + undoNum), GridUnitType.Star);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
        /// <summary>
        /// Ratios below double.Epsilon give width 0, and any ratio below 6 is raised to 6 so a
        /// small share stays visible; for example, 2.5 becomes 6*.
        /// </summary>
        public static GridLength GetMinWidth(double dRatio, GridUnitType type)
        {
            if (dRatio < double.Epsilon)
            {
                return new GridLength(0, type);
            }
            if (dRatio < 6)
            {
                return new GridLength(6, type);
            }
            return new GridLength(dRatio, type);
        }
    }
}
