/*
 * Produces the show or hide comments toggle text, followed by the reply count when there is one,
 * from a multi-binding of the count and the comment area's visibility.
 */
using System;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;
using System.Windows;
using MelroRex.LaunchUtils;

namespace RalmeNix.TaskRecord.Converters
{
    public class ReplyNumConverter:IMultiValueConverter
    {
        #region IMultiValueConverter 成员

        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var count = value[0].ToString();
            // Visible picks the show-comments text; any other value, including one that is not a
            // Visibility, keeps the hide-comment text.
            var visibility = value[1] is Visibility ? (Visibility)value[1] : Visibility.Collapsed;
            string retStr = LanguageFactory.GetStringByKey("TaskRecord_HideComment");
            if (visibility == Visibility.Visible)
            {
                retStr = LanguageFactory.GetStringByKey("GlobalLanguage_ShowComments");
            }
            try
            {
                if (value[0] == DependencyProperty.UnsetValue)
                {
                    return retStr;
                }
                // A count of "0" or an unset binding value returns the bare label; otherwise a
                // count of 5 gives the label followed by "(5)".
                if (count == "0")
                {
                    return retStr;
                }
                retStr = retStr+ string.Format("({0})", count);
                return retStr;
            }
            catch (Exception ex)
            {
                // A failure inside the block is written to the file log, and the label computed so
                // far is returned.
                Log.Write(Log.LogType.FileLog, ex.ToString(), "回复显示的转换器异常", ""); 
            }
            return retStr;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
