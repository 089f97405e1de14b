/*
 * Builds the answer-choice description shown for a vote question, from three bound values: the
 * form type, the option count and the total score count. Type "0" lists option letters, types "1"
 * and "3" use fixed localized texts, and type "2" repeats a localized group format once per score.
 * A missing value, a non-string form type or an unknown type gives an empty string.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using RalmeNix.GlobalLanguage;
using RalmeNix.Vote.Service;

namespace RalmeNix.Vote.Convert
{
    public class VoteFormToTextConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员
        /// <summary>
        /// 普通投票，取得题目的文本
        /// </summary>
        private void GetAnsForVoteOne(string itemsNum, out string ans)
        {
            // A null string converts to 0 and non-numeric text throws FormatException; any count
            // of 1 or less leaves just "A".
            int num = System.Convert.ToInt32(itemsNum);
            ans = "A";
            for (int i = 1; i < num; i++)
            {
                ans += "、";
                // Letters are offsets from 'A', so "4" yields "A、B、C、D".
                ans += ((char)('A' + i)).ToString();
            }
        }

        /// <summary>
        /// 分组投票，（总分数）获取题目文本
        /// </summary>
        private void GetAnsForVoteThree(string totalNum, out string ans)
        {
            // For "3" the format is filled with 1, 2 and 3, each followed by four spaces; zero or
            // a negative total leaves the text empty.
            int total = System.Convert.ToInt32(totalNum);
            ans = string.Empty;

            //填充分数
            for (int i = 1; i <= total; i++)
            {
                // The localized format string is looked up again on every iteration and must
                // contain a {0} placeholder for the score number.
                ans += String.Format(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("Vote_GroupFormat") + "    ", i);
            }
        }

        /// <summary>
        /// 返回一个题目的描述
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length >= 3)
            {
                // The "as" cast turns a non-string form type into null, which matches no case.
                string formType = values[0] as string;
                string answerText = "";
                switch (formType)
                {
                    case "0"://普通投票
                        string itemsNum = values[1] as string;
                        GetAnsForVoteOne(itemsNum, out answerText);
                        break;
                    case "1"://对错判断
                        answerText = RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("Vote_RightWrong");
                        break;
                    case "2"://分组投票
                        string totalCount = values[2] as string;
                        GetAnsForVoteThree(totalCount, out answerText);
                        break;
                    case "3"://是非判断
                        answerText = RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("Vote_AgreeDisagreeGiveUp");
                        break;
                }
                return answerText;
            }
            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
