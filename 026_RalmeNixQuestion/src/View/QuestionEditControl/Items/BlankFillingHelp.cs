/*
 * Normalises a fill-in-the-blank answer written as editor HTML into plain text for comparison.
 * ValidationBlankAnswerEqual first strips font, i and u wrappers and <br>. A result that parses as
 * a number is returned at once, with a leading plus removed from non-negative values. Other text
 * has its non-formula images removed and its formula images replaced by their code attribute. Null
 * or empty input gives an empty string.
 */
using System;
using System.Linq;

namespace RalmeNix.Question.View.QuestionEditControl.Items
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// 填空题答案
    /// </summary>
    public class BlankFillingHelp
    {
        /// <summary>
        /// 验证填空题答案等于答案是否合法
        /// </summary>
        public static string ValidationBlankAnswerEqual(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return "";
            }
            content = ReplaceHtml(content);
            double d;
            // Double.TryParse follows the current culture and accepts surrounding white space.
            // "+3.5" becomes "3.5" and "-2" stays as it is, but " +3" keeps its plus because its
            // first character is a space.
            if (Double.TryParse(content, out d)) //是否数字
            {
                if (d < 0)
                {
                    return content;
                }
                if (content.Substring(0, 1) == "+")
                {
                    content = content.Substring(1);
                }
                return content;
            }
            content = RemoveNonFormulaImages(content);
            content = ReplaceLatexCode(content);
            return content;
        }


        /// <summary>
        /// Reports whether content holds at least one &lt;img …&gt; tag.
        /// </summary>
        private static bool IsExistImage(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return false;
            }
            var reg = new Regex(@"<img[^>]+>", RegexOptions.IgnoreCase);
            if (reg.Matches(content).Count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 剔除除数学公式图片外的图片
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private static string RemoveNonFormulaImages(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return "";
            }
            string newqContent = content;
            var reg = new Regex(@"<img[^>]+>", RegexOptions.IgnoreCase);
            // Each tag's first double-quoted type attribute decides: a tag with no type, a
            // single-quoted type or a type other than lt (in any case) is removed. Replace removes
            // every identical copy at once, so repeated tags are dealt with on their first match.
            foreach (Match match in reg.Matches(content))
            {
                string imageType = "";
                var counter = new Regex(@"type=""([^""]+)""", RegexOptions.IgnoreCase);
                MatchCollection values = counter.Matches(match.Value);
                if (values.Count >= 1)
                {
                    imageType = values[0].Groups[1].Value;
                }
                if (string.IsNullOrEmpty(imageType) || imageType.ToLower() != "lt")
                {
                    newqContent = newqContent.Replace(match.Value, "");
                }
            }
            return newqContent;
        }

        /// <summary>
        /// 图片替换为(数学公式图片）
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private static string ReplaceLatexCode(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return "";
            }
            string newqContent = content;
            var reg = new Regex(@"<img[^>]+>", RegexOptions.IgnoreCase);
            foreach (Match match in reg.Matches(content))
            {
                string imageType = "";
                var counter = new Regex(@"type=""([^""]+)""", RegexOptions.IgnoreCase);
                MatchCollection values = counter.Matches(match.Value);
                if (values.Count >= 1)
                {
                    imageType = values[0].Groups[1].Value;
                }
                // Formula images of type lt are replaced by their code attribute as written, e.g.
                // <img type="lt" code="x^2"> becomes x^2; an image without a code attribute simply
                // disappears.
                if (!string.IsNullOrEmpty(imageType) && imageType.ToLower() == "lt")
                {
                    string code = "";
                    var codeCounter = new Regex(@"code=""([^""]+)""", RegexOptions.IgnoreCase);
                    MatchCollection codeValues = codeCounter.Matches(match.Value);
                    if (codeValues.Count >= 1)
                    {
                        code = codeValues[0].Groups[1].Value;
                    }
                    newqContent = newqContent.Replace(match.Value, code);
                }
            }
            return newqContent;
        }


        /// <summary>
        /// html标签替换
        /// </summary>
        /// <returns></returns>
        /// <param name="content"></param>
        private static string ReplaceHtml(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return "";
            }
            //html标签替换
            content = Regex.Replace(content, "<font[\\s\\S]*?>([\\s\\S]*?)</font>", "$1", RegexOptions.IgnoreCase);
            // Lazy patterns unwrap each tag pair, so <font color="red">5</font> becomes 5; <i> and
            // <u> match only when they have no attributes.
            content = Regex.Replace(content, "<i>([\\s\\S]*?)</i>", "$1", RegexOptions.IgnoreCase);
            content = Regex.Replace(content, "<u>([\\s\\S]*?)</u>", "$1", RegexOptions.IgnoreCase);
            // Only the exact lowercase text <br> is removed, because string.Replace is
            // case-sensitive; <BR> and <br/> remain.
            content = content.Replace("<br>", "");
            return content;
        }
    }
}
