/*
 * Thin static facade in which each of the six methods passes its string to the method of the same
 * name on the LaunchUtils SpecialSignConvert helper and returns the result unchanged.
 */
using SpecialSignConvertUtil = MelroRex.LaunchUtils.StringUtils.SpecialSignConvert;


namespace RalmeNix.CommonUIControl.Converts.QuestionConvert
{
    /// <summary>
    /// 把xml中的一些特殊字符转成##1##这样的标识
    /// 提取到数据库中，当再从数据库提取出的时候，把标识转成转化前的特殊字符xml识别
    /// </summary>
    public class SpecialSignConvert
    {
        /// <summary>
        /// Reassigning the parameter only holds the helper's result; the caller's string is not
        /// modified, since strings are immutable.
        /// </summary>
        public static string CharsToSign(string chars)
        {
            chars = SpecialSignConvertUtil.CharsToSign(chars);
            return chars;
        }

        public static string SignToChars(string sign)
        {
            sign = SpecialSignConvertUtil.SignToChars(sign);
            return sign;
        }

        /// <summary>
        /// The ForHtmlToXaml and ForXamlToHtml pair is a separate entry point from the plain pair;
        /// the characters each covers are set by the helper.
        /// </summary>
        public static string CharsToSignForHtmlToXaml(string chars)
        {
            chars = SpecialSignConvertUtil.CharsToSignForHtmlToXaml(chars);
            return chars;
        }

        public static string SignToCharsForXamlToHtml(string sign)
        {
            sign = SpecialSignConvertUtil.SignToCharsForXamlToHtml(sign);
            return sign;
        }

        public static string SignReplace(string Sing)
        {
            Sing = SpecialSignConvertUtil.SignReplace(Sing);
            return Sing;
        }

        public static string SignReplaceBack(string Sing)
        {
            Sing = SpecialSignConvertUtil.SignReplaceBack(Sing);
            return Sing;
        }
    }
}
