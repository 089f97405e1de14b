/*
 * Restructures WPF FlowDocument XAML so that paragraphs holding formula images are aligned, and
 * separately rewrites HTML img tags. An image counts as a formula when its uid attribute is
 * exactly "lt" or "sw". FormulaConvert acts only when the content has at least one such image. It
 * then passes the inner text of each Paragraph to ReplaceParagraphContent and substitutes the
 * rebuilt paragraph. ReplaceParagraphContent cuts the paragraph at the other uid-bearing images,
 * wraps each text piece in a centred Span and the whole in a bottom-aligned Span. All tag and
 * attribute handling is done with regular expressions over the raw string. ReplaceContentDiagonal
 * rebuilds every img tag and swaps backslashes in its code attribute for a marker string.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert
{
    public class FormulaDisplayHelp
    {
        //最外层开始标记
        private const string xamlStart = "<FlowDocument xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph>";
        //替换后的开始标记
        private const string xamlReplaceStart = "<FlowDocument xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph><Span BaselineAlignment=\"Center\">";
        //最外层结束标记
        private const string xamlEnd = "</Paragraph></FlowDocument>";
        //替换后的结束标记
        private const string xamlReplaceEnd = "</Span></Paragraph></FlowDocument>";

        public static string FormulaConvert(string content)
        {
            // This quick check for "<Image" is case-sensitive, unlike the regexes, so content
            // lacking that exact spelling is returned as is.
            if (string.IsNullOrEmpty(content) || !content.Contains("<Image"))
                return content;

            // Content with no image whose uid is exactly "lt" or "sw" is returned unchanged.
            if (!IsExistFormula(content))
            {
                return content;
            }

            //获取其中的Image标签列表
            Regex regexImg = new Regex(@"<Image.+?>", RegexOptions.IgnoreCase
                     | RegexOptions.Compiled);
            MatchCollection imgMatches = regexImg.Matches(content);

            //获取其中Paragraph标签的列表
            Regex regexParagraph = new Regex("<Paragraph[\\s\\S]*?>([\\s\\S]*?)</Paragraph>", RegexOptions.IgnoreCase);
            // Non-greedy, so each match runs from a <Paragraph ...> tag to the nearest
            // </Paragraph>, and group 1 is the inner text.
            MatchCollection ParagraphMatches = regexParagraph.Matches(content);
            if (ParagraphMatches.Count > 0)
            {
                // The matches come from the original string while content is being rewritten.
                // content.Replace swaps every copy of a matched paragraph, so identical paragraphs
                // are all handled by the first match.
                foreach (Match match in ParagraphMatches)
                {
                    string oldStr = match.Groups[0].Value;
                    string oldParagraphContent = System.Text.RegularExpressions.Regex.Replace(oldStr, "<Paragraph[\\s\\S]*?>([\\s\\S]*?)</Paragraph>", "$1", RegexOptions.IgnoreCase);
                    // An empty paragraph is left as it is.
                    if (!string.IsNullOrEmpty(oldParagraphContent))
                    {
                        string newParagraphContent = ReplaceParagraphContent(oldParagraphContent);
                        // The rebuilt paragraph opens with a bare <Paragraph>, so attributes of
                        // the original opening tag are not carried over.
                        content = content.Replace(oldStr, newParagraphContent);
                    }
                }
            }
            return content;
        }

        /// <summary>
        /// Splits a paragraph at images whose uid is not "lt"/"sw" and wraps the text between them
        /// in centred spans. The whole is wrapped in a bottom-aligned span. Images with uid
        /// "lt"/"sw" stay inside the text pieces. A paragraph that contains a &lt;Table&gt; keeps
        /// its content as it is.
        /// </summary>
        public static string ReplaceParagraphContent(string oldParagraphContent)
        {
            string newString = "";
            //判断其中是否含有Image标签数量

            if (!IsExistFormula(oldParagraphContent))
            {
                // A paragraph without a formula image is only wrapped in a bottom-aligned Span,
                // and a space is added before the closing </Span>. This check runs before the
                // table check, so a table paragraph without formula images is wrapped this way
                // too.
                return "<Paragraph><Span BaselineAlignment=\"Bottom\">" + oldParagraphContent + " </Span></Paragraph>";
            }
            //获取其中的Image标签列表
            Regex regexImg = new Regex(@"<Image.+?>", RegexOptions.IgnoreCase
                     | RegexOptions.Compiled);
            MatchCollection imgMatches = regexImg.Matches(oldParagraphContent);

            //获取Image
            if (IsExistTable(oldParagraphContent))
            {
                newString = "<Paragraph>" + oldParagraphContent + "</Paragraph>";
            }
            else
            {
                // GetImageList keeps only images that have a uid whose value is not "lt" or "sw".
                // Formula images and images without a uid stay inside the text pieces.
                List<string> imageList = GetImageList(imgMatches);
                if (imageList.Count > 0)
                {
                    List<string> strList = new List<string>();
                    // Each image before the last cuts off the text in front of it as one piece and
                    // removes that text and the image from oldParagraphContent. The last image
                    // splits what remains into the pieces before and after it. Example:
                    // "A<I1>B<I2>C" yields pieces "A", "B", "C".
                    for (int i = 0; i < imageList.Count; i++)
                    {
                        string[] users = oldParagraphContent.Split(new string[] { imageList[i] }, System.StringSplitOptions.None);
                        if (i + 1 >= imageList.Count)
                        {
                            if (!string.IsNullOrEmpty(imageList[i]))
                            {
                                oldParagraphContent = oldParagraphContent.Replace(imageList[i], "");
                            }
                            foreach (string user in users)
                            {
                                strList.Add(user);
                            }
                        }
                        else
                        {
                            string user = users[0];
                            if (!string.IsNullOrEmpty(user))
                            {
                                if (!string.IsNullOrEmpty(imageList[i]))
                                {
                                    oldParagraphContent = oldParagraphContent.Substring((user + imageList[i]).Length);
                                }
                                else
                                {
                                    oldParagraphContent = oldParagraphContent.Replace(user, "");
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(imageList[i]))
                                {
                                    // Content that starts with the image loses just the image, and
                                    // an empty piece is recorded, which later becomes an empty
                                    // centred Span.
                                    oldParagraphContent = oldParagraphContent.Substring(imageList[i].Length);
                                }
                            }
                            strList.Add(users[0]);
                        }
                    }

                    //需要替换的Image数量
                    for (int i = 0; i < strList.Count; i++)
                    {
                        //Image之间的内容进行替换
                        if (IsExistFormula(strList[i]))
                        {
                            // Pieces holding a formula image and plain pieces both get a centred
                            // Span. Only a piece matching the table pattern is added bare.
                            newString += "<Span BaselineAlignment =\"Center\">" + strList[i] + "</Span>";
                        }
                        else
                        {
                            if (IsExistTable(strList[i]))
                            {
                                newString += strList[i];
                            }
                            else
                            {
                                newString += "<Span BaselineAlignment =\"Center\">" + strList[i] + "</Span>";
                            }
                        }
                        //加入所替换的Image
                        if (i + 1 <= imageList.Count)
                        {
                            // Image i follows piece i, and only while i < imageList.Count, so
                            // pieces beyond the image count get no image after them. The example
                            // becomes Span(A) <I1> Span(B) <I2> Span(C).
                            newString += imageList[i];
                        }
                    }
                    // The alternating spans and images are wrapped together in one bottom-aligned
                    // Span.
                    newString = "<Paragraph><Span BaselineAlignment=\"Bottom\">" + newString + "</Span></Paragraph>";
                }
                else
                {
                    // When no image qualifies for splitting, the whole content goes into a single
                    // centred Span.
                    newString = "<Paragraph><Span BaselineAlignment=\"Center\">" + oldParagraphContent + "</Span></Paragraph>";
                }
            }
            return newString;
        }
        /// <summary>
        /// 判断是否有公式
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private static bool IsExistFormula(string content)
        {

            // Returns true at the first <Image ...> tag that has an attribute named uid (name
            // compared ignoring case) whose value is exactly "lt" or "sw" (value compared with
            // case).
            Regex regexImg = new Regex(@"<Image.+?>", RegexOptions.IgnoreCase
                      | RegexOptions.Compiled);
            MatchCollection imgMatches = regexImg.Matches(content);

            if (imgMatches.Count <= 0)
            {
                return false;
            }
            foreach (Match match in imgMatches)
            {
                string imgStr = match.Groups[0].Value;
                if (string.IsNullOrEmpty(imgStr))
                {
                    continue;
                }
                // Attributes are read as name="value" or name='value' with nothing around "=".
                // Group 1 is the name and group 3 the value, so <Image height="20" uid="lt" />
                // gives (height, 20) and (uid, lt).
                MatchCollection keyValueMatches = Regex.Matches(imgStr, "([^\\s=]+)=(\"|')(.*?)(\"|')");
                if ((keyValueMatches.Count > 0))
                {
                    foreach (Match keyValueMatch in keyValueMatches)
                    {
                        if (keyValueMatch.Groups[1].Value.ToLower() == "uid")
                        {
                            if (keyValueMatch.Groups[3].Value == "lt" || keyValueMatch.Groups[3].Value == "sw")
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        private static bool IsExistFormula(MatchCollection matches)
        {
            foreach (Match match in matches)
            {
                string imgStr = match.Groups[0].Value;
                if (string.IsNullOrEmpty(imgStr)) { continue; }
                MatchCollection keyValueMatches = Regex.Matches(imgStr, "([^\\s=]+)=(\"|')(.*?)(\"|')");

                //遍历所有属性
                if ((keyValueMatches.Count > 0))
                {
                    foreach (Match keyValueMatch in keyValueMatches)
                    {
                        if (keyValueMatch.Groups[1].Value.ToLower() == "uid")
                        {
                            if (keyValueMatch.Groups[3].Value == "lt" || keyValueMatch.Groups[3].Value == "sw")
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 是否有表格
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private static bool IsExistTable(string content)
        {
            // Only an opening tag written exactly <Table>, in any letter case and without
            // attributes, followed later by </Table>, counts.
            Regex regexImg = new Regex("<Table>([\\s\\S]*?)</Table>", RegexOptions.IgnoreCase);
            MatchCollection imgMatches = regexImg.Matches(content);
            return imgMatches.Count > 0;
        }

        /// <summary>
        /// 获取Image中包含公式的数量
        /// </summary>
        /// <param name="matches"></param>
        /// <returns></returns>
        private static int GetFormulaCount(MatchCollection matches)
        {
            //<Image height="20" width="28" hasDiff="false" uid="t" source="143" />
            int imgCount = 0;
            foreach (Match match in matches)
            {

                string imgStr = match.Groups[0].Value;
                if (string.IsNullOrEmpty(imgStr)) { continue; }
                MatchCollection keyValueMatches = Regex.Matches(imgStr, "([^\\s=]+)=(\"|')(.*?)(\"|')");

                //遍历所有属性
                if ((keyValueMatches.Count > 0))
                {
                    foreach (Match keyValueMatch in keyValueMatches)
                    {
                        if (keyValueMatch.Groups[1].Value.ToLower() == "uid")
                        {
                            if (keyValueMatch.Groups[3].Value == "lt" || keyValueMatch.Groups[3].Value == "sw")
                            {
                                imgCount++;
                            }
                        }
                    }
                }
            }
            return imgCount;
        }

        /// <summary>
        /// 获取ImageList
        /// </summary>
        /// <param name="matches"></param>
        /// <returns></returns>
        private static List<string> GetImageList(MatchCollection matches)
        {
            // Images are listed in document order as full tag text, so the caller can use them as
            // split separators. An image is added when its uid value is neither "lt" nor "sw".
            List<string> imgList = new List<string>();
            foreach (Match match in matches)
            {

                string imgStr = match.Groups[0].Value;
                if (string.IsNullOrEmpty(imgStr)) { continue; }
                MatchCollection keyValueMatches = Regex.Matches(imgStr, "([^\\s=]+)=(\"|')(.*?)(\"|')");

                //遍历所有属性
                if ((keyValueMatches.Count > 0))
                {
                    foreach (Match keyValueMatch in keyValueMatches)
                    {
                        if (keyValueMatch.Groups[1].Value.ToLower() == "uid")
                        {
                            if (keyValueMatch.Groups[3].Value == "lt" || keyValueMatch.Groups[3].Value == "sw")
                                continue;
                            imgList.Add(imgStr);
                        }
                    }
                }
            }
            return imgList;
        }
        
        /// <summary>
        /// 替换斜线
        /// 对象中的斜线含义与C#中的意义不一致，导致默认保存的xaml图片无法正常显示
        /// 在此处按照域对象中的定义对斜线内容进行替换
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string ReplaceContentDiagonal(string content)
        {
            // The "<img" check is case-sensitive, while the regex below ignores case, so content
            // with only "<IMG" tags returns unchanged.
            if (string.IsNullOrEmpty(content) || !content.Contains("<img"))
                return content;

            //获取其中的Image标签列表
            Regex regexImg = new Regex(@"<img.+?>", RegexOptions.IgnoreCase
                      | RegexOptions.Compiled);
            MatchCollection imgMatches = regexImg.Matches(content);
            if (imgMatches.Count <= 0)
            {
                return content;
            }
            foreach (Match match in imgMatches)
            {
                string imgStr = match.Groups[0].Value;
                // Each tag is rebuilt from its parsed attributes: values are re-quoted with double
                // quotes, anything not in name="value" form is dropped, and the tag ends with "
                // />". Example: <img src='x' alt> comes out as <img  src="x" />.
                string replaceStr = "<img ";
                if (string.IsNullOrEmpty(imgStr)) { continue; }
                MatchCollection keyValueMatches = Regex.Matches(imgStr, "([^\\s=]+)=(\"|')(.*?)(\"|')");

                //遍历所有属性
                foreach (Match keyValueMatch in keyValueMatches)
                {
                    string value = keyValueMatch.Groups[3].Value;                        

                    // Only the code attribute, name compared ignoring case, has its backslashes
                    // replaced with the marker string. Other values are copied as they are.
                    if (keyValueMatch.Groups[1].Value.ToLower() == "code")
                    {
                        //替换带有双斜杠的
                        if (!string.IsNullOrEmpty(value))
                        {
                            //修改内存溢：双斜杠\\ 避免 \b混淆
                            value = value.Replace(@"\", @"@#$QWER*@");
                        }
                    }
                    replaceStr += " " + keyValueMatch.Groups[1].Value + "=\"" + value + "\"";
                }

                replaceStr += " />";

                // Replace swaps every identical copy of this tag at once.
                content = content.Replace(imgStr, replaceStr);
            }
            return content;
        }
    }
}
