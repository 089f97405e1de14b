/*
 * Builds the tooltip text "marked/total" for a student's marking progress from a list of
 * five-question result groups. It counts the same way as StudentResultDetailConvert: entries "1",
 * "2" or "3" are marked, and every entry in a non-null resultList counts toward the total.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows;

namespace RalmeNix.TaskRecord.Converters.BrushConverter
{
    public class StudentResultTooltipConvert : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            List<RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult.FiveQuestionResult> list = null;
            if (value is List<RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult.FiveQuestionResult>)
            {
                list = value as List<RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult.FiveQuestionResult>;
            }
            int markedNum = 0, totalNum = 0;
            if (list!=null)
            {
                foreach (var fiveQuestionResult in list)
                {
                    if (fiveQuestionResult == null || fiveQuestionResult.resultList == null)
                    {
                        continue;
                    }
                    // Null groups and groups without a resultList add nothing; empty strings still
                    // count toward the total but never as marked.
                    totalNum = totalNum + fiveQuestionResult.resultList.Count;
                    foreach (var s in fiveQuestionResult.resultList)
                    {
                        if (string.IsNullOrEmpty(s))
                        {
                            continue;
                        }
                        if (s == "1" || s == "2" || s == "3")
                        {
                            markedNum++;
                        }
                    }
                }
            }
            // No clamping is applied, so a missing list gives "0/0" and three marked of ten gives
            // "3/10".
            return markedNum+"/"+ totalNum;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
