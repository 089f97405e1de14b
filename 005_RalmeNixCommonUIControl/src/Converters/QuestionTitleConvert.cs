/*
 * Turns question HTML into a parsed XAML object for display as a title. Tables are flattened
 * first. A bare Table element becomes an image tag pointing at a local table picture, and any
 * other table, such as one with attributes, becomes a bracketed localized word. Line breaks then
 * become spaces unless the parameter is "tooltip", and blank markers become underscores. The
 * result passes through the HTML-to-XAML converter and XamlReader.Parse.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Windows.Markup;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.CommonUIControl.Converts;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.GlobalLanguage;
namespace RalmeNix.CommonUIControl.Converters
{
    public class QuestionTitleConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                string htmlCode = value.ToString();
                #region 表格文字的去掉

                string outputCode;
                //替换图片
                string imgSrc = SystemConstValue.CURRENT_PATH;
                // The image path is the application path constant plus a fixed theme image
                // location.
                imgSrc += ("Themes\\Images\\Default\\FrameWork\\" + "Table.jpg");
                string imgP = string.Format(@"<img src=""{0}"" Code="""" />", imgSrc);
                if (!string.IsNullOrEmpty(htmlCode))
                {
                    htmlCode = Converts.QuestionConvert.QuestionConvertToEdit.GetImageHttpSrc(htmlCode);
                    // This pattern matches only a table tag without attributes, ignoring case. It
                    // runs before the general pattern below, which would otherwise turn those
                    // tables into text as well.
                    htmlCode = Regex.Replace(htmlCode, "<Table>([\\s\\S]*?)</Table>", imgP, RegexOptions.IgnoreCase);
                }
                // ReplaceTable discards the matched table body and returns only the bracketed
                // localized word.
                MatchEvaluator meTableReplaceMatchEvaluator = ReplaceTable;
                //去掉所有的表格内容
                outputCode = Regex.Replace(htmlCode, "<table[\\s\\S]*?>([\\s\\S]*?)</table>", meTableReplaceMatchEvaluator, RegexOptions.IgnoreCase);


                // With no parameter, or with any string other than "tooltip" in any letter case,
                // each CR and LF becomes a space. A tooltip keeps its line breaks.
                if (parameter == null)
                {
                    outputCode = outputCode.Replace("\r", " ");
                    outputCode = outputCode.Replace("\n", " ");
                }
                else
                {
                    #region converter用作tip显示时不去除换行

                    var par = (string)parameter;
                    if (!par.ToLower().Equals("tooltip"))
                    {
                        outputCode = outputCode.Replace("\r", " ");
                        outputCode = outputCode.Replace("\n", " ");
                    }

                    #endregion converter用作tip显示时不去除换行
                }

                // Each #BLANK# marker is shown as four underscores.
                outputCode = outputCode.Replace("#BLANK#", "____");
                outputCode = HtmlToXamlConverter.ConvertHtmlToXaml(outputCode, true, true, true, false);


                ///点题，按题，讲评，都调这里 不需要添加宽度和去<td>的改变。那些都是编辑html显示的需求
                return XamlReader.Parse(outputCode);
                #endregion
            }

            else
                return null;
        }
        private static string ReplaceTable(Match match)//转换表格格式
        {
            return "(" + LanguageFactory.LanguageKeys.GlobalLanguage_Table + ")";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
