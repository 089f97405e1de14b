using System;
using System.Globalization;

namespace MelroRex.LaunchUtils
{
    public static class TimeUtils
    {
        /// <summary>A play time as "mm:ss", or "h:mm:ss" from one hour on.</summary>
        public static string TimeToString(TimeSpan time)
        {
            return time.TotalHours >= 1
                ? string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds)
                : string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", time.Minutes, time.Seconds);
        }
    }
}
