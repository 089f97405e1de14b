/*
 * Converts question content between its stored HTML-like form and WPF FlowDocument XAML. In the
 * stored form, images are <img> tags carrying src, Code, Type, Width and Height. ConvertToString
 * serializes a document, strips most markup, and rewrites Image and LineBreak elements into img
 * and br. ConvertFromString goes the other way through HtmlToXamlConverter and XamlReader. The
 * remaining helpers are regex match evaluators that rewrite one tag at a time: img to Image, Image
 * to img, and img to an img pointing at the server from ServerUriService.ApacheUrl. The static
 * IsHttpMode flag decides whether ImgToImage(string) adds that server prefix.
 */
using RalmeNix.BusinessCommon.ServerConfig;
using MelroRex.LaunchUtils;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;

namespace RalmeNix.CommonUIControl.Converts.QuestionConvert
{
    public class QuestionConvertToEdit
    {
        /// <summary>
        /// Process-wide flag read by ImgToImage(string). ConvertFromString and
        /// ConvertImgToHttpViewMode set it for the duration of their work and put it back to false
        /// afterwards.
        /// </summary>
        public static bool IsHttpMode = false;

        #region 编辑模式下文档相关转换
        /// <summary>
        /// 文档转换原始格式
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static string ConvertToString(FlowDocument doc)
        {
            doc = QuestionControl.EditHelper.FlowDocumentFlag.RunSetLanguage(doc);
            string xaml = XamlWriter.Save(doc);
            // The negative lookahead exempts tags whose name starts with Image (opening or
            // closing), LineBreak or Table, case-insensitively. Every other tag is deleted up to
            // its first '>', and the text between tags is kept.
            xaml = Regex.Replace(xaml, "<(?!/?(?i)(image)|(LineBreak)|(Table)()).*?>", "");
            string str = "";
            try
            {
                // If either replacement throws, the exception is swallowed and the method returns
                // whatever str held at that point. That is "" when the first replacement failed.
                MatchEvaluator matchEvaluator = new MatchEvaluator(QuestionConvertToEdit.ReplaceImage);
                str = Regex.Replace(xaml, "<image[^>]+/>", matchEvaluator, RegexOptions.IgnoreCase);
                MatchEvaluator matchEvaluator2 = new MatchEvaluator(QuestionConvertToEdit.ReplaceBr);
                // The pattern needs at least one character between the name and "/>". For example,
                // "<LineBreak />" becomes "<br>", but "<LineBreak/>" is left as is.
                str = Regex.Replace(str, "<LineBreak[^>]+/>", matchEvaluator2, RegexOptions.IgnoreCase);
            }
            catch (Exception)
            {
            }
            return str;
        }

        /// <summary>
        /// 原始格式转换成富文本格式
        /// </summary>
        /// <param name="content"></param>
        /// <param name="isHttpMode"></param>
        /// <param name="IsQuestionSelect"></param>
        /// <param name="IsChangeQuestion"></param>
        /// <param name="IsQuestionDetail"></param>
        /// <returns></returns>
        public static FlowDocument ConvertFromString(string content, bool isHttpMode, bool IsQuestionSelect = false, bool IsChangeQuestion = false,bool IsQuestionDetail = false)
        {
            FlowDocument doc = null;
            // The flag holds the caller's choice while the conversion runs; the finally block
            // resets it to false whether or not parsing succeeded.
            IsHttpMode = isHttpMode;
            try
            {
                string xaml = HtmlToXamlConverter.ConvertHtmlToXaml(content, true, IsQuestionSelect, IsChangeQuestion,  IsQuestionDetail);
                doc = (FlowDocument)XamlReader.Parse(xaml);
            }
            catch (Exception ex)
            {
                // On failure the whole input is written to the debug log and null is returned.
                string message = "字符串转换为流文档失败！输入的内容是:( " + content + " )无法转换。  详细信息为：" + ex;
                Log.Write(Log.LogType.Debug, message, "题库中心:文档转换", "QuestionConvertToEdit.ConvertFromString");
            }
            finally
            {
                IsHttpMode = false;
            }
            return doc;
        }

        /// <summary>
        /// 转换文档原始格式被http访问的情况
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ConvertImgToHttpViewMode(string data)
        {
            // With the flag true, ReplaceImg passes through ImgToImage(string), so every <img> tag
            // becomes an Image element whose Source has ApacheUrl prefixed.
            IsHttpMode = true;
            MatchEvaluator matchEvaluator = new MatchEvaluator(ReplaceImg);
            data = Regex.Replace(data, "<img[^>]+>", matchEvaluator, RegexOptions.IgnoreCase);
            IsHttpMode = false;
            return data;
        }

        /// <summary>
        /// The matched LineBreak text is ignored; each match becomes a plain "&lt;br&gt;".
        /// </summary>
        public static string ReplaceBr(Match match)
        {
            return "<br>";
        }

        public static string ReplaceImage(Match match)
        {
            return ImageToImg(match.Value);
        }

        public static string ImageToImg(string code)
        {
            string orignalSrc = "";

            string Tag, uid, width, height;

            Tag = uid = width = height = "";

            Regex r = new Regex("source=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc = r.Matches(code);

            Regex r1 = new Regex("tag=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc1 = r1.Matches(code);

            Regex r2 = new Regex("uid=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc2 = r2.Matches(code);

            Regex r3 = new Regex("Width=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc3 = r3.Matches(code);

            Regex r4 = new Regex("Height=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc4 = r4.Matches(code);

            if (mc.Count >= 1)
            {
                orignalSrc = mc[0].Groups[1].Value;
            }

            if (mc1.Count >= 1)
            {
                Tag = mc1[0].Groups[1].Value;
            }

            if (mc2.Count >= 1)
            {
                uid = mc2[0].Groups[1].Value;
            }

            if (mc3.Count >= 1)
            {
                width = mc3[0].Groups[1].Value;
            }

            if (mc4.Count >= 1)
            {
                height = mc4[0].Groups[1].Value;
            }

            // "{x:Null}" is how XamlWriter writes a null Source, so such images are removed from
            // the output along with ones that have no source.
            if (string.IsNullOrEmpty(orignalSrc) || orignalSrc == "{x:Null}")//图片路径为空不返回转换结果
            {
                return "";
            }

            // A local file URI is reduced to a bare path, so the stored src does not carry the
            // scheme.
            if (orignalSrc.StartsWith("file:///"))
            {
                orignalSrc = orignalSrc.Substring("file:///".Length);
            }

            return string.Format("<img src=\"{0}\" Code=\"{1}\" Type=\"{2}\" Width=\"{3}\" Height=\"{4}\"/>", orignalSrc, Tag, uid, width, height);
        }

        /// <summary>
        /// Returns a fixed self-closing LineBreak element, whatever the match contains.
        /// </summary>
        public static string ReplaceLineBreak(Match match)
        {
            return "<LineBreak />";
        }

        public static string ReplaceImg(Match match)
        {
            return ImgToImage(match.Value);
        }

        /// <summary>
        /// The server prefix is used only while IsHttpMode is true; otherwise a null prefix is
        /// passed and src is kept as is.
        /// </summary>
        public static string ImgToImage(string code)
        {
            string lastHttpUrl = null;
            if (IsHttpMode)
            {
                lastHttpUrl = ServerUriService.ApacheUrl;
            }
            return ImgToImage(code, lastHttpUrl);
        }

        public static string ImgToImage(string code, string httpUrl)
        {
            string src = "";
            string imageLocation = "";
            Regex r = new Regex("src=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc = r.Matches(code);

            Regex r1 = new Regex("code=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc1 = r1.Matches(code);

            if (mc.Count >= 1)
            {
                src = mc[0].Groups[1].Value;
            }
            if (mc1.Count >= 1)
            {
                imageLocation = mc1[0].Groups[1].Value;
                // Split images keep their src exactly, with no server prefix, and carry the split
                // marker as their Tag.
                if (imageLocation == "[split='true']")
                {
                    //这是拆分图片:
                    return string.Format("<Image Source=\"{0}\" Tag=\"{1}\" Stretch=\"None\"     IsEnabled=\"True\" />", src, imageLocation);
                }
            }

            // The prefix is joined as plain text, with no check for an already absolute src or a
            // separating slash. ReplaceImageHttpSrc, by contrast, checks IsAbsoluteUri first.
            if (!string.IsNullOrEmpty(httpUrl))
            {
                src = httpUrl + src;
            }

            return string.Format("<Image Source=\"{0}\" Tag=\"{1}\" Stretch=\"None\"     IsEnabled=\"True\" />", src, imageLocation);
        }

        #endregion

        #region 转换空白占位符为图片
        /// <summary>
        /// 空白转换成图片
        /// </summary>
        /// <param name="title">原始内容</param>
        /// <param name="count">空白数</param>
        /// <returns>转换后的内容</returns>
        public static string ConvertBlankToImg(string title, int count)
        {
            // Replaces up to count "#BLANK#" markers, from first to last, with img tags pointing
            // at SpaceInput.png under the application base directory. Each tag is numbered
            // Code="[space=i]". For example, "a#BLANK#b#BLANK#" with count 2 gets [space=0] and
            // [space=1]. Markers beyond count stay as they are. A count of zero or less returns
            // the title unchanged. With count > 0 a null title throws, because IndexOf runs
            // outside the try.
            if (count > 0)
            {
                string img_space = "<img src=\"{0}\" Code=\"{1}\"/>";
                int index;
                for (int i = 0; i < count; i++)
                {
                    // Each pass searches from the start again, because the previous marker has
                    // already been replaced and no longer matches.
                    index = title.IndexOf("#BLANK#");
                    if (index > -1)
                    {
                        try
                        {
                            string location = AppDomain.CurrentDomain.BaseDirectory + @"Themes\Images\QuestionImage\RichTextBoxEdit\SpaceInput.png";
                            title = title.Substring(0, index) + string.Format(img_space, location, "[space=" + i + "]") + title.Substring(index + "#BLANK#".Length);
                        }
                        catch (Exception ex)
                        {
                            string message = "文档空格失败！输入的内容是:( " + title + " )无法转换。  详细信息为：" + ex;
                            MelroRex.LaunchUtils.Log.Write(Log.LogType.Debug, message, "题库中心：文档转换失败", "QuestionConverToEdit.ConvertBlankToImg");
                        }
                    }
                }
            }
            return title;
        }
        #endregion

        //给出http访问地址
        /// <summary>
        /// 题库中心question详细页 题目选项 答案 或试题篮 文档转换 src没有加路径 远程http访问
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string GetImageHttpSrc(string content)
        {
            // Null and empty input both come back as "", so callers never receive null here.
            if (string.IsNullOrEmpty(content)) return "";//content is string.empty
            try
            {
                // If the replacement throws, content has not been reassigned, so the original text
                // is logged and returned unchanged.
                content = Regex.Replace(content, "<img[^>]+>", ReplaceImageHttpSrc, RegexOptions.IgnoreCase);
            }
            catch (Exception ex)
            {
                string message = "文档转换远程http失败！输入的内容是:( " + content + " )无法转换。  详细信息为：" + ex;
                Log.Write(Log.LogType.Debug, message, "文档转换", "");
            }
            return content;
        }

        public static string ReplaceImageHttpSrc(Match match)
        {
            string src = "";
            string code = "";
            string type = "";
            string width = "";
            string height = "";

            Regex r = new Regex("src=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc = r.Matches(match.Value);

            Regex r1 = new Regex("code=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc1 = r1.Matches(match.Value);

            Regex r2 = new Regex("type=\"([^\"]+)\"", RegexOptions.IgnoreCase);

            Regex r3 = new Regex("width=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc3 = r3.Matches(match.Value);

            Regex r4 = new Regex("height=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            MatchCollection mc4 = r4.Matches(match.Value);
            // The Type value comes from r2, the case-insensitive "type=" pattern built above.
            MatchCollection mc5 = r2.Matches(match.Value);

            if (mc.Count >= 1)
            {
                src = mc[0].Groups[1].Value;
            }

            if (mc1.Count >= 1)
            {
                code = mc1[0].Groups[1].Value;
                if (code == "[split='true']")
                {
                    return string.Format("<img src=\"{0}\" Code=\"{1}\"/>", src, code);
                }
            }

            if (mc5.Count >= 1)
            {
                type = mc5[0].Groups[1].Value;
            }

            if (mc3.Count >= 1)
            {
                width = mc3[0].Groups[1].Value;
            }

            if (mc4.Count >= 1)
            {
                height = mc4[0].Groups[1].Value;
            }

            if (string.IsNullOrEmpty(src) || src == "{x:Null}")//图片路径为空不返回转换结果
            {
                Log.Write(Log.LogType.Debug, "获取图片路径错误", "", "");
                return "";
            }

            if (src.StartsWith("file:///"))
            {
                src = src.Substring("file:///".Length);
            }

            string httpUrl = ServerUriService.ApacheUrl;
            // A missing server address is only logged. The relative src is then joined with an
            // empty prefix and stays relative.
            if (string.IsNullOrEmpty(httpUrl))
            {
                Log.Write(Log.LogType.Debug, "获取图片资源http服务器地址失败", "获取图片", "");
            }
            Uri result = new Uri(src, UriKind.RelativeOrAbsolute);
            if (!result.IsAbsoluteUri)
            {
                src = httpUrl + src;
            }

            double parsedHeight = 0;
            double parsedWidth = 0;

            if (!string.IsNullOrEmpty(height))
            {
                double theight;
                bool heightParsed = Double.TryParse(height, out theight);
                if (heightParsed)
                {
                    parsedHeight = theight;
                }
            }

            if (!string.IsNullOrEmpty(width))
            {
                double twidth;
                bool widthParsed = Double.TryParse(width, out twidth);
                if (widthParsed)
                {
                    parsedWidth = twidth;
                }
            }

            //src绝对路径含? 导致本地获取图片转换流文档报错
            if (src.IndexOf('?') > -1)
            {
                src = src.Substring(0, src.IndexOf('?'));
            }
            // Only sizes that parse to positive numbers are written. For example, height "30" with
            // width "abc" gives parsedWidth 0, so only Height="30" is emitted, and a width of "0"
            // counts as absent too.
            if (!string.IsNullOrEmpty(height) && parsedHeight > 0 && !string.IsNullOrEmpty(width) && (parsedWidth > 0))
            {
                return string.Format("<img src=\"{0}\" Code=\"{1}\" Type=\"{2}\" Width=\"{3}\" Height=\"{4}\" />", src, code, type, width, height);
            }
            else if ((parsedHeight <= 0 && parsedWidth > 0))
            {
                return string.Format("<img src=\"{0}\" Code=\"{1}\" Type=\"{2}\" Width=\"{3}\"  />", src, code, type, width);
            }
            else if ((parsedHeight > 0 && parsedWidth <= 0))
            {
                return string.Format("<img src=\"{0}\" Code=\"{1}\" Type=\"{2}\" Height=\"{3}\"  />", src, code, type, height);
            }
            else if (parsedHeight <= 0 && parsedWidth <= 0)
            {
                return string.Format("<img src=\"{0}\" Code=\"{1}\" Type=\"{2}\"   />", src, code , type);
            }
            // Reached only when a parsed size is NaN, because every other pair of numbers falls
            // into one of the four branches above; no size is written then.
            return string.Format("<img src=\"{0}\" Code=\"{1}\" Type=\"{2}\"/>", src, code, type);
        }
    }
}
