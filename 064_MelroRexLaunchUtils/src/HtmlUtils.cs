using System.Text.RegularExpressions;

namespace MelroRex.LaunchUtils
{
    public static class HtmlUtils
    {
        /// <summary>
        /// The length of rich text as a reader sees it: tags left out, character references as one
        /// character, each picture as one character.
        /// </summary>
        public static int ComputeContentLength(this string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return 0;
            }
            var pictures = Regex.Matches(content, "<img[^>]*>", RegexOptions.IgnoreCase).Count;
            var text = Regex.Replace(content, "<[^>]*>", string.Empty);
            return StringUtils.SpecialSignConvert.CharsToSignEx(text).Length + pictures;
        }
    }
}
