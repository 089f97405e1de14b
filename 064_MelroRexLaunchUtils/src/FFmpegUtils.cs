using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace MelroRex.LaunchUtils
{
    /// <summary>
    /// Length and still frames of a video, through the ffmpeg program (ffmpeg.exe beside the
    /// program, else ffmpeg on the PATH).
    /// </summary>
    public class FFmpegUtils
    {
        private readonly string _file;

        public FFmpegUtils(string file)
        {
            _file = file;
            Duration = ReadDuration();
        }

        /// <summary>The video's length; zero when ffmpeg can't tell it.</summary>
        public TimeSpan Duration { get; private set; }

        /// <summary>The frame at the given time as a bitmap.</summary>
        public Bitmap GetSnapshot(TimeSpan position)
        {
            var arguments = string.Format(CultureInfo.InvariantCulture, "-ss {0:0.###} -i \"{1}\" -frames:v 1 -f image2 -vcodec png pipe:1",
                                          position.TotalSeconds, _file);
            using (var process = Start(arguments))
            using (var frame = new MemoryStream())
            {
                process.BeginErrorReadLine();
                process.StandardOutput.BaseStream.CopyTo(frame);
                process.WaitForExit();
                if (frame.Length == 0)
                {
                    throw new InvalidOperationException("ffmpeg gave no frame of " + _file);
                }
                frame.Position = 0;
                using (var image = Image.FromStream(frame))
                {
                    return new Bitmap(image);
                }
            }
        }

        private TimeSpan ReadDuration()
        {
            string report;
            using (var process = Start("-i \"" + _file + "\""))
            {
                report = process.StandardError.ReadToEnd();
                process.WaitForExit();
            }
            var match = Regex.Match(report, @"Duration:\s*(\d+):(\d+):(\d+(\.\d+)?)");
            if (!match.Success)
            {
                return TimeSpan.Zero;
            }
            return new TimeSpan(0, int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), 0)
                   + TimeSpan.FromSeconds(double.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture));
        }

        private static Process Start(string arguments)
        {
            var local = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffmpeg.exe");
            var info = new ProcessStartInfo(File.Exists(local) ? local : "ffmpeg", "-hide_banner " + arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            return Process.Start(info);
        }
    }
}
