using System;
using System.IO;
using System.Text;

namespace MelroRex.LaunchUtils
{
    /// <summary>
    /// The program's log: one text file a day under <see cref="LogRootPath"/>.
    /// </summary>
    public static class Log
    {
        /// <summary>Levels and topics of a log line, one spelling each, as the callers name them.</summary>
        public enum LogType
        {
            Error,
            Warn,
            Info,
            Debug,
            Exception,
            Normal,
            Fatal,
            Critical,
            High,
            Trace,
            Process,
            Application,
            FileLog,
            THINKING,
            FORC,
            STATUS,
            All,
            Bug,
            Gui,
            LOCAL,
            SimpleProgram,
            EXCEPTIONINFO,
            todo,
            console,
            网络,
            加载,
        }

        /// <summary>Direction of a logged JSON exchange with the server.</summary>
        public enum JsonLogType
        {
            Send,
            Revc,
            JSON_REQ,
            JSON_RESP,
        }

        private static readonly object SyncRoot = new object();

        private static string _logRootPath;

        /// <summary>Folder of the log files; "log" beside the program unless set.</summary>
        public static string LogRootPath
        {
            get { return _logRootPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"); }
            set { _logRootPath = value; }
        }

        /// <summary>How many errors were written since it was last cleared.</summary>
        public static int ErrorCount { get; set; }

        public static void Write(LogType type, string message, string title = "", string source = "", string extra = "")
        {
            if (type == LogType.Error)
            {
                ErrorCount++;
            }
            var line = new StringBuilder();
            line.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append(" [").Append(type).Append("] ").Append(message);
            foreach (var part in new[] { title, source, extra })
            {
                if (!string.IsNullOrEmpty(part))
                {
                    line.Append(" | ").Append(part);
                }
            }
            Append(DateTime.Now.ToString("yyyy-MM-dd") + ".log", line.ToString());
        }

        /// <summary>A line at the <see cref="LogType.Normal"/> level.</summary>
        public static void Write(string message)
        {
            Write(LogType.Normal, message);
        }

        public static void Write(LogType type, Exception exception, string title = "", string source = "", string extra = "")
        {
            Write(type, exception == null ? string.Empty : exception.ToString(), title, source, extra);
        }

        public static void Write(LogType type, object message, string title = "", string source = "", string extra = "")
        {
            Write(type, message == null ? string.Empty : message.ToString(), title, source, extra);
        }

        /// <summary>A JSON exchange with the server, in its own daily file "json_yyyy-MM-dd.log".</summary>
        public static void WriteJsonLog(JsonLogType type, string url, string body, string note, string fid)
        {
            var line = new StringBuilder();
            line.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append(" [").Append(type).Append("]");
            if (!string.IsNullOrEmpty(fid))
            {
                line.Append(" fid=").Append(fid);
            }
            line.Append(' ').Append(url);
            if (!string.IsNullOrEmpty(note))
            {
                line.Append(" | ").Append(note);
            }
            if (!string.IsNullOrEmpty(body))
            {
                line.Append(Environment.NewLine).Append(body);
            }
            Append("json_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log", line.ToString());
        }

        /// <summary>A timing mark, in its own daily file "performance_yyyy-MM-dd.log".</summary>
        public static void WritePerformance(string message)
        {
            Append("performance_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log",
                   DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message);
        }

        /// <summary>The program's config.xml beside it.</summary>
        public static string GetConfigXmlPath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml");
        }

        private static void Append(string fileName, string line)
        {
            try
            {
                lock (SyncRoot)
                {
                    Directory.CreateDirectory(LogRootPath);
                    File.AppendAllText(Path.Combine(LogRootPath, fileName), line + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
