/*
 * Uploads the error-log folder as a zip within configured hour windows. The constructor parses
 * ServerUriService.UploadLogTime into Duration windows. IsInDuration decides whether an upload is
 * due; when it is not, it stores the wait in _interval, which GetRepetitionIntervalTime reports.
 * DoJob zips log\Err and uploads it. On success it writes the time to lasttime.dat, which
 * IsInDuration reads to hold off further uploads for twelve hours.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.RemoteHelps;
using MelroRex.LaunchUtils;

#endregion

namespace RalmeNix.BusinessCommon.CommonService
{
    internal class LogUpdateService : IJob
    {
        private readonly List<Duration> _durations;
        private readonly string _logDir = SystemConstValue.CURRENT_PATH + "\\log";
        private readonly string _errDir = SystemConstValue.CURRENT_PATH + "\\log\\Err";
        private readonly string _lastTimeTxt = SystemConstValue.CURRENT_PATH + "\\log\\Err\\lasttime.dat";
        /// <summary>
        /// Twelve hours in milliseconds (43,200,000). IsInDuration rewrites it whenever it returns
        /// false.
        /// </summary>
        private int _interval = 12 * 60 * 60 * 1000;

        public LogUpdateService()
        {
            _durations = new List<Duration>();
            var uploadTime = ServerUriService.UploadLogTime;
            if (!String.IsNullOrEmpty(uploadTime))
            {
                var times = uploadTime.Split(';');
                foreach (var time in times)
                {
                    if (!String.IsNullOrEmpty(time))
                    {
                        var hours = time.Split('-');
                        // Entries are ';'-separated start-end hours. A window that wraps midnight
                        // is split: "22-6" becomes 22:00–24:00 and 0:00–6:00, while "8-12" stays
                        // one window.
                        if (Convert.ToInt32(hours[1]) < Convert.ToInt32(hours[0]))
                        {
                            AddDuration(new[] { hours[0], "24" });
                            AddDuration(new[] { "0", hours[1] });
                        }
                        else
                        {
                            AddDuration(hours);
                        }
                    }
                }
            }
        }

        private DateTime GetTime()
        {
            return new SystemTimeService().GetNow();
        }

        /// <summary>
        /// Windows start on the date at construction time; IsInDuration moves them to the current
        /// date and moves an inverted window forward by a day.
        /// </summary>
        private void AddDuration(string[] hours)
        {
            var duration = new Duration();
            duration.StartTime = new DateTime(GetTime().Year, GetTime().Month, GetTime().Day, Convert.ToInt32(hours[0]), 0, 0);
            // DateTime has no hour 24, so an end of "24" becomes the next day's midnight.
            if (hours[1] == "24")
            {
                var midnight = new DateTime(GetTime().Year, GetTime().Month, GetTime().Day, 0, 0, 0);
                duration.EndTime = midnight.AddDays(1);
            }
            else
            {
                duration.EndTime = new DateTime(GetTime().Year, GetTime().Month, GetTime().Day, Convert.ToInt32(hours[1]), 0, 0);
            }
            _durations.Add(duration);
        }

        public override bool IsInDuration()
        {
            // The wait also falls back to twelve hours, so the check repeats at that rate.
            if (ServerUriService.IsAllowUploadLog == "0")
            {
                //不允许上传不上传日志
                _interval = 12 * 60 * 60 * 1000;
                return false;
            }
            // With no windows every check is due, and the lasttime.dat throttle below is skipped.
            if (_durations == null || _durations.Count == 0)
            {
                return true;
            }
            // All windows move by the first one's day offset: windows built on the 1st and checked
            // on the 3rd give 2, so every start and end gains two days.
            var days = (GetTime().Date - _durations[0].StartTime.Date).Days;
            if (days != 0)
            {
                foreach (var shifted in _durations)
                {
                    shifted.StartTime = shifted.StartTime.AddDays(days);
                    shifted.EndTime = shifted.EndTime.AddDays(days);
                }
            }
            // An existing but empty file leaves lastTime at now and so blocks for twelve hours.
            // Text that fails to parse yields DateTime.MinValue, which never blocks.
            DateTime lastTime = GetTime();
            var isExists = File.Exists(_lastTimeTxt);
            if (isExists)
            {
                var txt = File.ReadAllText(_lastTimeTxt);
                if (!String.IsNullOrEmpty(txt))
                {
                    DateTime.TryParse(txt, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastTime);
                }
            }
            // Last upload 08:00, now 14:00: the wait is the remaining 6 h, 21,600,000 ms.
            if (isExists && lastTime.AddHours(12) >= GetTime())
            {
                _interval = (int)(lastTime.AddHours(12) - GetTime()).TotalMilliseconds;
                return false;
            }
            for (var i = 0; i < _durations.Count; i++)
            {
                Duration duration = _durations[i];
                if (duration.EndTime < duration.StartTime)
                {
                    duration.EndTime = duration.EndTime.AddDays(1);
                }
                if (GetTime() > duration.StartTime && GetTime() < duration.EndTime)
                {
                    return true;
                }
                var n = i + 1;
                if (n < _durations.Count)
                {
                    // In the gap before the next window in list order, wait until that window's
                    // start.
                    if (GetTime() > duration.EndTime && GetTime() < _durations[n].StartTime)
                    {
                        _interval = (int)(_durations[n].StartTime - GetTime()).TotalMilliseconds;
                        return false;
                    }
                }
            }
            // No window is open now, so sleep until the nearest upcoming window start.
            var next = DateTime.MaxValue;
            foreach (var d in _durations)
            {
                // A start that has already passed is taken tomorrow: windows 8-12 and 14-18
                // checked at 20:00 give 08:00 tomorrow, a twelve-hour wait.
                var start = d.StartTime > GetTime() ? d.StartTime : d.StartTime.AddDays(1);
                if (start < next) next = start;
            }
            _interval = (int)(next - GetTime()).TotalMilliseconds;
            return false;
        }

        public override string GetName()
        {
            return GetType().Name;
        }

        public override void DoJob()
        {
            // The archive name joins the first network card's MAC, the logged-in account and a
            // timestamp to ten-thousandths of a second.
            var zipFile = _logDir + "\\" + NetWorkUtils.GetFirstNetWorkCardMac() + "_"
                          + CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount + "_" + GetTime().ToString("yyyyMMddHHmmssffff") + ".zip";
            var isSucc = new Zipfile().CompressDirectory(_errDir, zipFile, true, true);
            // A failed compression uploads nothing and leaves lasttime.dat alone, so the next
            // check is not held off.
            if (!isSucc) return;
            IUpLoadService u = new UpFileBiz();
            u.OnDataComplete = (a, b, e) =>
            {
                // Only when the callback's first argument is true is the zip deleted and the time
                // stored. The time is written in the invariant culture that IsInDuration parses
                // with, and errors here are swallowed.
                if (a)
                {
                    try
                    {
                        FileUtils.DeleteFile(zipFile);
                        FileUtils.CreatFilePath(_lastTimeTxt);
                        File.WriteAllText(_lastTimeTxt, GetTime().ToString(CultureInfo.InvariantCulture));
                    }
                    catch (Exception)
                    {
                    }
                }
            };
            u.UpFile(ServerUriService.UploadLogInterface, zipFile, true, false);
        }

        public override bool IsRepeatable()
        {
            return true;
        }

        public override int GetRepetitionIntervalTime()
        {
            return _interval;
        }
    }

    /// <summary>
    /// Start and end are settable so IsInDuration can shift windows by whole days in place.
    /// </summary>
    internal class Duration
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
