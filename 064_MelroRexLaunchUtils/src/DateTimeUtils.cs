using System;
using System.Globalization;

namespace MelroRex.LaunchUtils
{
    public static class DateTimeUtils
    {
        /// <summary>
        /// Compares two time texts: below 0 when the first is earlier, 0 when equal, above 0 when
        /// later. A text that is no time counts as the earliest.
        /// </summary>
        public static int Compare(string first, string second)
        {
            return Parse(first).CompareTo(Parse(second));
        }

        private static DateTime Parse(string text)
        {
            DateTime time;
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out time) ? time : DateTime.MinValue;
        }
    }
}
