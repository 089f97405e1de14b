/*
 * Produces the plain text of a student's typed answer for question types "8" and "4" that have no
 * snapshot. Everything else gets the no-answer language entry. The answer's HTML is reduced to
 * text by ReplaceHtmlTag before display.
 */
using System;
using System.Linq;
using AddinService.Model.Paper;
using RalmeNix.GlobalLanguage;
using static RalmeNix.JsonModel.Paper.QuestionAnswerStats.GetQuestionAnswerStatsResp;
using System.Windows.Data;
using static MelroRex.LaunchUtils.StringUtils;
using System.Text.RegularExpressions;

namespace RalmeNix.CommonUIControl.Converters
{
    public class SubjectivityAnswerConvert : IMultiValueConverter
    {

        private string ReplaceHtmlTag(string html, int length = 0)
        {
            // Tags are removed first, then SpecialSignConvert.CharsToSign runs, then any &...;
            // sequence still left is dropped; for example "<p>12</p>" becomes "12". length
            // truncates only when positive: Convert's default 0 keeps the whole text, while length
            // 3 turns "abcdef" into "abc".
            string strText = Regex.Replace(html, "<[^>]+>", "");
            strText = SpecialSignConvert.CharsToSign(strText);
            strText = Regex.Replace(strText, "&[^;]+;", "");
            if (length > 0 && strText.Length > length)
                return strText.Substring(0, length);

            return strText;
        }
        #region IMultiValueConverter 成员

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Count() < 2)
            {
                return LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer;
            }
            if (!(values[0] is UserAnswerInfo))
            {
                return LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer;
            }
            if (!(values[1] is PaperStaticViewModelBase))
            {
                return LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer;
            }


            var stu = values[0] as UserAnswerInfo;
            var model = values[1] as PaperStaticViewModelBase;

            // A snapshot URL wins over typed text here, matching
            // SnapShotImageCtrlVisibilityConverter, which shows the image in that case.
            if ((model.QestionResultNumInfo.questionType == "8" || model.QestionResultNumInfo.questionType == "4") && string.IsNullOrEmpty(stu.snapShotUrl))
            {
                if (!string.IsNullOrEmpty(stu.answer))
                {
                    return ReplaceHtmlTag(stu.answer);
                }

            }
            return LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
