/*
 * Decides whether one level row shows its summary, using three values: a visibility gate, the
 * row's LevelResultInfo and the full level list. When the gate is not Collapsed, it finds the last
 * level in the list with any answer coded "1", "2" or "3" and shows only that row. If no level has
 * such an answer, only the list's first row is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;

namespace RalmeNix.TaskRecord.Converters.BrushConverter
{
    public class StudentResultRoughlyVisibility : IMultiValueConverter
    {
        #region IMultiValueConverter 成员

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var vis=Visibility.Collapsed;
            // A missing or non-Visibility first value counts as Collapsed and hides the row, while
            // Hidden passes the gate like Visible.
            if (values.Any()&&values[0] is Visibility)
            {
                vis = (Visibility) values[0];
            }
            if (vis==Visibility.Collapsed)
            {
                return Visibility.Collapsed;
            }
            LevelResultInfo info = null;
            if (values.Count()>1&&values[1] is LevelResultInfo)
            {
                info = values[1] as LevelResultInfo;
            }
            List<LevelResultInfo> list = null;
            if (values.Count() > 2 && values[2] is List<LevelResultInfo>)
            {
                list = values[2] as List<LevelResultInfo>;
            }
            LevelResultInfo retInfo = null;
            if (list!=null&&list.Count>0)
            {
                foreach (var levelResultInfo in list)
                {
                    if (levelResultInfo.questionResultByFive != null && levelResultInfo.questionResultByFive.Count > 0)
                    {
                        bool isHaveResult = false;
                        foreach (var fiveQuestionResult in levelResultInfo.questionResultByFive)
                        {
                            if (fiveQuestionResult.resultList.Contains("1") || fiveQuestionResult.resultList.Contains("2") || fiveQuestionResult.resultList.Contains("3"))
                            {
                                isHaveResult = true;
                            }
                        }
                        // Later matches overwrite earlier ones, so when levels A and C both have
                        // answers, C is chosen.
                        if (isHaveResult)
                        {
                            retInfo = levelResultInfo;
                        }
                    }
                }
            }
            if (retInfo == null)
            {
                if (list == null || list.Count <= 0)
                {
                    return Visibility.Collapsed;
                }
                // Only a row that IndexOf places at position 0 is shown; a row not found in the
                // list gets -1 and stays collapsed.
                int index = list.IndexOf(info);
                if (index!=-1)
                {
                    if (index==0)
                    {
                    return Visibility.Visible;
                    }
                }
            }
            else
            {
                // Rows are compared by levelId here, so a separate instance with the chosen
                // level's id is shown too, and a null row stays collapsed.
                if (info!=null&&retInfo.levelId==info.levelId)
                {
                return Visibility.Visible;
            }
            }
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
