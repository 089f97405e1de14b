/*
 * Formats a question's correct rate as a percentage string from the numeric text fields of
 * AllQuestionResultNumInfo. It returns "0%" when there is no info or no rate to show.
 */
using System;
using System.Windows.Data;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswer;

namespace RalmeNix.TaskRecord.Converters
{
    public class QuestionCorrectPercentConverter:IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var info = value as AllQuestionResultNumInfo;
            if (info ==null)
            {
                return "0%";
            }
            int correctNum, incorrectNum, totalNum;
            // Any field that fails to parse counts as 0.
            int.TryParse(info.correctNum, out correctNum);
            int.TryParse(info.undoNum, out incorrectNum);
            int.TryParse(info.totalNum, out totalNum);
            if ((totalNum + incorrectNum) == 0)
            {
                return "0%";
            }
            // The rate is correctNum over totalNum times 100: 7 correct of 8 gives 87.5, which N2
            // formats as "87.50%" in the current culture.
            var result = ((double)100 * correctNum) / totalNum;
            // Zero correct answers and a NaN result both fall back to a bare "0%" without
            // decimals.
            if (result < double.Epsilon)
            {
                return "0%";
            }
            if (Double.IsNaN(result))
            {
                return "0%";
            }
            return string.Format("{0:N2}",result)+"%";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
