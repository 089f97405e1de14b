using System.IO;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.TeacherCenter.Models;

namespace RalmeNix.TeacherCenter.Helper
{
    /// <summary>
    /// The clock's last time and its settings, kept per user in DATA_PATH\CountDown\&lt;login&gt;.json,
    /// so the clock opens with them next time.
    /// </summary>
    public static class CountDownRecord
    {
        /// <summary>What the file holds; a clock never used starts at 5:00.</summary>
        private class Record
        {
            public ClockSettingsMode Settings { get; set; }
            public string Minute { get; set; } = "5";
            public string Second { get; set; } = "0";
        }

        private static string UserId
        {
            get
            {
                var loginUser = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.CurrentLoginUser;
                return loginUser == null ? "" : loginUser.loginId;
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(SystemConstValue.DATA_PATH, "CountDown", UserId + ".json"); }
        }

        private static Record Read()
        {
            return JsonConvertUtils.JsonFileToObject<Record>(FilePath) ?? new Record();
        }

        public static ClockSettingsMode GetSettings()
        {
            var settings = Read().Settings ?? new ClockSettingsMode();
            settings.UserId = UserId;
            return settings;
        }

        public static string GetMinute()
        {
            return Read().Minute;
        }

        public static string GetSecond()
        {
            return Read().Second;
        }

        /// <summary>Saves the settings, and the time unless it is given empty.</summary>
        public static void SaveTime(ClockSettingsMode settings, string minute, string second)
        {
            var record = Read();
            record.Settings = settings;
            if (!string.IsNullOrEmpty(minute))
            {
                record.Minute = minute;
            }
            if (!string.IsNullOrEmpty(second))
            {
                record.Second = second;
            }
            JsonConvertUtils.ObjectToJsonFile(FilePath, record, true);
        }
    }
}
