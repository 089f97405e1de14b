/*
 * Regex helpers for question text. Two pattern files are loaded once by the static constructor and
 * drive whole-token symbol matching and symbol-space cleanup. Other methods move image markers
 * ($imgN$) and blank markers ($[_]N$) around index words, detect scores and remove markers. Each
 * method returns a new string or a bool, and callers chain the rewrites.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace RalmeNix.QuestionImport.ViewModel.TextAnalyse
{
    /// <summary>
    /// 匹配字符串的相关功能模块
    /// </summary>
    public static class RegxUtils
    {
        #region 题型识别符号列表

        /// <summary>
        /// 符号识别模式
        /// </summary>
        private static readonly string[] IndexWordsPattern=new string[15];

        private static readonly string[] IndexWordsPreHandlerPattern=new string[15];

        #endregion

        /// <summary>
        /// Both files are read on first use of the class and replace the 15-slot defaults; if a
        /// read throws, the type initializer fails and later uses throw
        /// TypeInitializationException.
        /// </summary>
        static RegxUtils()
        {
            IndexWordsPattern =
                File.ReadAllLines(RalmeNix.BusinessCommon.ConstValue.SystemConstValue.CURRENT_PATH_RIGHT + "/WordData" +
                                  "/indexwords.txt");
            IndexWordsPreHandlerPattern =
                File.ReadAllLines(RalmeNix.BusinessCommon.ConstValue.SystemConstValue.CURRENT_PATH_RIGHT + "/WordData" +
                                  "/indexwordsPreHandler.txt");
        }

        #region 匹配字符串方法

        /// <summary>
        /// 匹配模式为符号
        /// </summary>
        /// <param name="str"></param>
        /// <returns> </returns>
        public static int MatchSymbolIndex(string str)
        {
            // Each line is anchored with ^ and $, so the whole token must match. The first
            // matching line wins, so line order in indexwords.txt sets priority, and each call
            // builds a new Regex for every line.
            for (var i = 0; i < IndexWordsPattern.Length; i++)
            {
                var pattern = IndexWordsPattern[i];
                pattern = "^" + pattern + "$";
                var regex = new Regex(pattern,
                                      RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (regex.Match(str).Success)
                {
                    return i;
                }
            }
            return -1;
        }

        #endregion

        #region 预处理方法

        /// <summary>
        /// 预处理图片
        /// </summary>
        public static string PreImage(string text)
        {
            text = MelroRex.LaunchUtils.StringUtils.ToDBC(text);
            // After StringUtils.ToDBC, a run of image markers followed by one punctuation
            // character is rewritten by ImageMatchEvaluator.
            var regex = new Regex(@"(\$img\d+\$)+[\.|:|、|：|）|)]");
            return regex.Replace(text, ImageMatchEvaluator);
        }

        /// <summary>
        /// 预处理空格
        /// </summary>
        public static string PreBlank(string text, string[] indexWords)
        {
            // Group one is a single "<br/>", whitespace, a blank marker and whitespace; group two
            // is any index word. Only "(", ")" and "." in the words are escaped, and an empty
            // array leaves the text unchanged.
            var preBlankPattern = @"((<br/>){1}\s*　* *\$\[_\]\d+\$\s*)(";
            if (indexWords.Length != 0)
            {
                var pattern2Str = indexWords[0];
                for (var i = 1; i < indexWords.Length; i++)
                {
                    pattern2Str += "|" + indexWords[i];
                }
                /**** 在此添加了对 \ 的转换  *******/
                pattern2Str = pattern2Str.Replace(@"(", @"\(");
                pattern2Str = pattern2Str.Replace(@")", @"\)");
                pattern2Str = pattern2Str.Replace(@".", @"\.");
                preBlankPattern += pattern2Str;
                preBlankPattern += ")";
                var regex = new Regex(preBlankPattern);
                return regex.Replace(text, BlankMatchEvaluator);
            }
            return text;
        }

        /// <summary>
        /// 空格匹配预处理方法
        /// </summary>
        /// <param name="match"></param>
        private static string BlankMatchEvaluator(Match match)
        {
            // The first and last "$" delimit the marker, which is moved behind the word: "<br/>
            // $[_]2$W" becomes "<br/> W$[_]2$".
            var oldstr = match.Value;
            var first = oldstr.IndexOf("$", StringComparison.Ordinal);
            var last = oldstr.LastIndexOf("$", StringComparison.Ordinal);
            return oldstr.Substring(0, first) + oldstr.Substring(last + 1) +
                   oldstr.Substring(first, last - first + 1);
        }

        /// <summary>
        /// 图片匹配预处理方法
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        private static string ImageMatchEvaluator(Match match)
        {
            // The trailing punctuation moves in front of the markers: "$img3$." becomes ".$img3$".
            return match.Value[match.Value.Length - 1] + match.Value.Substring(0, match.Value.Length - 1);
        }

        /// <summary>
        /// 分数匹配
        /// </summary>
        /// <param name="charOrSymbol"> </param>
        /// <param name="text"></param>
        /// <param name="index"></param>
        public static bool IsScore(string charOrSymbol, string text, int index)
        {
            // The score must start exactly at index: digits, a dot, one digit, up to two
            // whitespace characters and 分, e.g. "2.5分". A match found only later in the text gives
            // false.
            var str = text.Substring(index);
            var regex = new Regex(@"(\d+\.\d{1}\s{0,2})分");
            var regexMatch = regex.Match(str);
            if (regexMatch.Success)
            {
                if (regexMatch.Index == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 包含分数
        /// </summary>
        /// <param name="sourceText"></param>
        /// <returns></returns>
        public static bool ContainScore(string sourceText)
        {
            // Matches anywhere, with one or two digits, an optional dot and an optional digit:
            // "10分" and "2.5 分" both match.
            var regex = new Regex(@"(\d{1,2}\.{0,1}\d{0,1}\s{0,2})分");
            return regex.Match(sourceText).Success;
        }

        /// <summary>
        /// 移除图片
        /// </summary>
        /// <param name="sourceText"></param>
        /// <returns></returns>
        public static string RemoveImage(string sourceText)
        {
            var regex = new Regex(@"(\$img\d+\$)+");
            return regex.Replace(sourceText, "");
        }

        /// <summary>
        /// 是否包含图片
        /// </summary>
        /// <param name="sourceText"></param>
        /// <returns></returns>
        public static bool ContainImage(string sourceText)
        {
            var regex = new Regex(@"(\$img\d+\$)+");
            return regex.Match(sourceText).Success;
        }

        /// <summary>
        /// 移除空格
        /// </summary>
        /// <param name="sourceText"></param>
        /// <returns></returns>
        public static string RemoveBlank(string sourceText)
        {
            // Only the literal "[_]" is removed, so "$[_]2$" becomes "$2$".
            var regex = new Regex(@"\[_\]");
            return regex.Replace(sourceText, Remover);
        }

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        private static string Remover(Match match)
        {
            return "";
        }

        /// <summary>
        /// 预处理符号
        /// </summary>
        public static string PreSymbol(string sourceText)
        {
            // Patterns apply in file order, each one to the previous output.
            for (var i = 0; i < IndexWordsPreHandlerPattern.Length; i++)
            {
                var regex = new Regex(IndexWordsPreHandlerPattern[i],
                                      RegexOptions.IgnoreCase | RegexOptions.Singleline);
                sourceText = regex.Replace(sourceText, PreSymbolMatchEvaluator);
            }
            return sourceText;
        }

        /// <summary>
        /// 预处理符号匹配器
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        private static string PreSymbolMatchEvaluator(Match match)
        {
            // Space characters, including the full-width space, are removed only from the matched
            // text.
            return match.Value.Replace(" ", "").Replace("　", "").Replace(" ", "");
        }

        /// <summary>
        /// 预处理Html<br> 字符
        /// </summary>
        /// <param name="sourceText"></param>
        /// <returns></returns>
        public static string PreHtmlChar(string sourceText)
        {
            // "<br/>" is parked as CRLF so its angle brackets escape no further, and "&" goes
            // first so later entities are not escaped again. Any CRLF already in the input also
            // comes out as "<br/>".
            sourceText = sourceText.Replace("<br/>", "\r\n");
            sourceText = sourceText.Replace("&", "&amp;");
            sourceText = sourceText.Replace("<", "&lt;");
            sourceText = sourceText.Replace(">", "&gt;");
            sourceText = sourceText.Replace("\r\n", "<br/>");
            return sourceText;
        }

        #endregion
    }
}
