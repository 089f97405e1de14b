/*
 * Holds the fixed markup fragments and text markers used when question content is built and
 * parsed.
 */
using RalmeNix.GlobalLanguage;

namespace RalmeNix.BusinessCommon.HtmlService
{
    public static class QuestionFlag
    {
        public const string BR = "<br>";
        public const string PSTART = "<p>";
        public const string PEND = "</p>";
        public const string BSTART = "<b>";
        public const string BEND = "</b>";
        public const string BLANK = "#BLANK#";
        public const string BLANKSPLIT = "#BLANKSPLIT#";
        
        //图片分割符
        public const string BLANKSPLITTAG = "[split='true']";

        public const string SPANREDSTART = "<Span Foreground=\"#ff0000\">";
        public const string SPANEND = "</Span>";
        /// <summary>
        /// Static rather than const, so it is read from the language keys when the class is first
        /// used.
        /// </summary>
        public static string INPUT = LanguageFactory.LanguageKeys.GlobalLanguage_PleaseInput;
    }
}
