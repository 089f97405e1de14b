/*
 * Chooses the heading for a rating entry: a self rating when the entry's account matches the
 * logged-in user, and otherwise a mutual score from another student. A second value, when present,
 * is appended in parentheses.
 */
using System;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;
using RalmeNix.TaskRecord.Service;

namespace RalmeNix.TaskRecord.Converters
{
    public class TextCommendConverter:IMultiValueConverter
    {
        #region IMultiValueConverter 成员

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var str = string.Empty;
            if (values == null || values.Length <1 )
            {
                return str;
            }
            var userAccount = values[0].ToString();
            // The account from values[0].ToString() is compared with ContextService's current
            // login user, and an empty account always takes the mutual-score text.
            if (!string.IsNullOrEmpty(userAccount) && userAccount == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
            {
                str = LanguageFactory.GetStringByKey("GlobalLanguage_StudentRatings");
            }
            else
            {
                str = LanguageFactory.GetStringByKey("TaskRecord_StudentMutualScore");
            }
            if (values[1]!=null)
            {
                // A non-null second value such as 8 turns the heading into the text followed by
                // "(8)".
                str = str + "(" + values[1] + ")";
            }
            return str;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
