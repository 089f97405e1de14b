/*
 * Turns a list of five-question result groups into the star width of one segment of a progress
 * bar. Entries coded "1", "2" or "3" count as marked, and every entry counts toward the total. The
 * parameter "Reply" selects the marked share, and any other parameter selects the rest. GetWidth
 * then clamps the percentage, giving small shares a fixed pixel width.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows;

namespace RalmeNix.TaskRecord.Converters.BrushConverter
{
    public class StudentResultDetailConvert:IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            var convertType="";
            if (parameter is string)
            {
                convertType = parameter.ToString();
            }
            List<RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult.FiveQuestionResult> list = null;
            if (value is List<RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult.FiveQuestionResult>)
            {
                list = value as List<RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult.FiveQuestionResult>;
            }
            int markedNum = 0, totalNum = 0;
            if (list != null)
            {
                foreach (var fiveQuestionResult in list)
                {
                    if (fiveQuestionResult == null || fiveQuestionResult.resultList == null)
                    {
                        continue;
                    }
                    // The total includes null or empty entries, which are skipped only when
                    // counting marked ones, so they fall into the unmarked share.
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
            // An empty or missing list gives a total of 1 and 0 marked, so the marked share is 0
            // and the rest share is 100.
            if (totalNum==0)
            {
                totalNum = 1;
            }
            if (convertType=="Reply")
            {
                // Integer division truncates: 3 marked of 7 gives 300/7 = 42, so 42*, and the rest
                // gives 400/7 = 57*.
                return GetWidth((markedNum * 100) / totalNum, GridUnitType.Star);   
            }
            return GetWidth(((totalNum-markedNum)*100) / totalNum, GridUnitType.Star);  
        }

        /// <summary>
        /// NaN, zero and negative ratios give width 0. When isMinWidth is set, any ratio up to 25
        /// becomes a fixed 10 pixels whatever the type, so 20 gives 10px while 26 gives 26*.
        /// </summary>
        public static GridLength GetWidth(double dRatio, GridUnitType type,bool isMinWidth=true)
        {
            if(Double.IsNaN(dRatio))
            {
                return new GridLength(0, type);
            }
            if (dRatio<double.Epsilon)
            {
                return new GridLength(0, type);
            }
            if (dRatio <= 0)
            {
                return new GridLength(0, type);
            }
            if (isMinWidth&&dRatio<=25)
            {
                return new GridLength(10, GridUnitType.Pixel);
            }
            return new GridLength(dRatio, type);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
