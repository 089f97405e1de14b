using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace MelroRex.LaunchUtils
{
    /// <summary>
    /// Text helpers: numbers from text, checks, MD5, HTML signs. Also reachable as extension
    /// methods on strings (and <see cref="ToDouble"/> on any value).
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// Conversion between the escaped sign characters the server stores (&amp;lt; &amp;amp; …) and
        /// the characters shown.
        /// </summary>
        public static class SpecialSignConvert
        {
            private static readonly string[,] Signs =
            {
                { "&lt;", "<" },
                { "&gt;", ">" },
                { "&quot;", "\"" },
                { "&#39;", "'" },
                { "&nbsp;", " " },
                { "&amp;", "&" },
            };

            /// <summary>The common escaped signs (&amp;lt; &amp;gt; &amp;quot; &amp;#39; &amp;nbsp; &amp;amp;) as the characters they stand for.</summary>
            public static string CharsToSign(string text)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return text;
                }
                for (var i = 0; i < Signs.GetLength(0); i++)
                {
                    text = text.Replace(Signs[i, 0], Signs[i, 1]);
                }
                return text;
            }

            /// <summary>Every HTML character reference (named or numbered) as the character it stands for.</summary>
            public static string CharsToSignEx(string text)
            {
                return string.IsNullOrEmpty(text) ? text : WebUtility.HtmlDecode(text);
            }

            /// <summary>The characters &lt; &gt; &amp; " ' as character references, the way the server stores text.</summary>
            public static string SignToCharsEx(string text)
            {
                return string.IsNullOrEmpty(text) ? text : WebUtility.HtmlEncode(text);
            }

            /// <summary>Undoes <see cref="CharsToSign"/>: the characters &amp; &lt; &gt; " ' as references.</summary>
            public static string SignToChars(string text)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return text;
                }
                for (var i = Signs.GetLength(0) - 1; i >= 0; i--)
                {
                    if (Signs[i, 1] != " ")
                    {
                        text = text.Replace(Signs[i, 1], Signs[i, 0]);
                    }
                }
                return text;
            }

            /// <summary>
            /// HTML character references as characters, for text going into XAML markup; the
            /// references XML knows itself (&amp;lt; &amp;gt; &amp;amp; &amp;quot; &amp;apos;) stay.
            /// </summary>
            public static string CharsToSignForHtmlToXaml(string text)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return text;
                }
                return Regex.Replace(text, "&(#[0-9]+|#[xX][0-9a-fA-F]+|[A-Za-z][A-Za-z0-9]*);", match =>
                {
                    var name = match.Groups[1].Value;
                    return name == "lt" || name == "gt" || name == "amp" || name == "quot" || name == "apos"
                        ? match.Value
                        : WebUtility.HtmlDecode(match.Value);
                });
            }

            /// <summary>Undoes <see cref="CharsToSignForHtmlToXaml"/> where HTML needs it: a no-break space as &amp;nbsp;.</summary>
            public static string SignToCharsForXamlToHtml(string text)
            {
                return string.IsNullOrEmpty(text) ? text : text.Replace("\u00A0", "&nbsp;");
            }

            /// <summary>Every &amp; as &amp;amp;, so that references typed in the text (&amp;nbsp;) stay text.</summary>
            public static string SignReplace(string text)
            {
                return string.IsNullOrEmpty(text) ? text : text.Replace("&", "&amp;");
            }

            /// <summary>Undoes <see cref="SignReplace"/>: every &amp;amp; back to &amp;.</summary>
            public static string SignReplaceBack(string text)
            {
                return string.IsNullOrEmpty(text) ? text : text.Replace("&amp;", "&");
            }
        }

        public static string CharsToSign(this string text)
        {
            return SpecialSignConvert.CharsToSign(text);
        }

        public static string CharsToSignEx(this string text)
        {
            return SpecialSignConvert.CharsToSignEx(text);
        }

        public static string SignToCharsEx(this string text)
        {
            return SpecialSignConvert.SignToCharsEx(text);
        }

        public static string SignReplace(this string text)
        {
            return SpecialSignConvert.SignReplace(text);
        }

        public static string SignReplaceBack(this string text)
        {
            return SpecialSignConvert.SignReplaceBack(text);
        }

        /// <summary>The whole number the text holds; the default when it holds none.</summary>
        public static int ToInt(this string text, int defaultValue = 0)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>The number a value (or its text) holds; 0 when it holds none.</summary>
        public static double ToDouble(this object value)
        {
            if (value == null)
            {
                return 0;
            }
            if (value is IConvertible && !(value is string))
            {
                try
                {
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    return 0;
                }
                catch (InvalidCastException)
                {
                    return 0;
                }
            }
            double number;
            return double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        public static bool IsEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }

        public static bool IsNullOrWhiteSpace(string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }

        /// <summary>Whether the text is a whole number of digits only.</summary>
        public static bool isNumberic(this string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"^\d+$");
        }

        /// <summary>Whether the text is a number, signed or not, with or without a decimal point.</summary>
        public static bool IsNumeric(this string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"^[+-]?\d+(\.\d+)?$");
        }

        public static bool IsDouble(string text)
        {
            double number;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        /// <summary>Whether the text holds a Chinese character (U+4E00 to U+9FA5).</summary>
        public static bool IsChineseLetter(this string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"[\u4E00-\u9FA5]");
        }

        /// <summary>Full-width characters as half-width ones (the full-width space as a space).</summary>
        public static string ToDBC(this string text)
        {
            if (text == null)
            {
                return null;
            }
            var chars = text.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
            {
                if (chars[i] == 12288)
                {
                    chars[i] = (char)32;
                }
                else if (chars[i] > 65280 && chars[i] < 65375)
                {
                    chars[i] = (char)(chars[i] - 65248);
                }
            }
            return new string(chars);
        }

        /// <summary>MD5 of the text's UTF-8 bytes as 32 lower-case hex digits.</summary>
        public static string ToMD5(this string text)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        /// <summary>The number of UTF-8 bytes the text takes.</summary>
        public static int GetBytesLength(this string text)
        {
            return string.IsNullOrEmpty(text) ? 0 : Encoding.UTF8.GetByteCount(text);
        }

        /// <summary>The extension with its dot (".png"); empty when the name has none.</summary>
        public static string GetExt(this string path)
        {
            return FileUtils.GetFileExt(path);
        }

        /// <summary>Whether the name ends in a picture extension (.jpg .jpeg .png .gif .bmp).</summary>
        public static bool IsImageName(this string path)
        {
            var ext = FileUtils.GetFileExt(path).ToLowerInvariant();
            return ext == ".jpg" || ext == ".jpeg" || ext == ".png" || ext == ".gif" || ext == ".bmp";
        }

        /// <summary>The decimal separator of the user's culture.</summary>
        public static string GetLocalSdecimal()
        {
            return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        }

        /// <summary>
        /// The end of the text before the spaces that stand before <paramref name="index"/>: the
        /// position after the last non-space character before it, 0 when there is none.
        /// </summary>
        public static int GetNotSpaceFromLast(int index, string text)
        {
            var i = Math.Min(index, text.Length) - 1;
            while (i >= 0 && char.IsWhiteSpace(text[i]))
            {
                i--;
            }
            return i + 1;
        }

        /// <summary>The items joined with commas.</summary>
        public static string ListConvertString(IEnumerable<string> items)
        {
            return items == null ? string.Empty : string.Join(",", items);
        }

        /// <summary>The text without its HTML tags.</summary>
        public static string LostHTML(string html)
        {
            return string.IsNullOrEmpty(html) ? html : Regex.Replace(html, "<[^>]*>", string.Empty);
        }

        /// <summary>Whether the text starts with a network protocol (http://, ftp://, mailto: …).</summary>
        public static bool IsStartWithNetprotocolHeader(string address)
        {
            return !string.IsNullOrEmpty(address)
                   && Regex.IsMatch(address, @"^([A-Za-z][A-Za-z0-9+.\-]*://|mailto:)", RegexOptions.IgnoreCase);
        }

        /// <summary>A relative path joined to the root folder; a rooted path as it is.</summary>
        public static string MakeUpAFullPath(string rootPath, string path)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(rootPath) || System.IO.Path.IsPathRooted(path))
            {
                return path;
            }
            return rootPath.TrimEnd('\\', '/') + "\\" + path.TrimStart('\\', '/');
        }

        /// <summary>The text before the last occurrence of <paramref name="end"/>; the whole text without one.</summary>
        public static string SubsStringBeforeLastEnd(string text, string end)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(end))
            {
                return text;
            }
            var at = text.LastIndexOf(end, StringComparison.Ordinal);
            return at < 0 ? text : text.Substring(0, at);
        }

        public static bool OneOf(string text, string[] candidates)
        {
            return candidates != null && candidates.Contains(text);
        }
    }
}
