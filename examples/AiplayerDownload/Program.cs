using System;
using System.IO;
using System.Linq;
using System.Threading;
using PortalServer;
using RalmeNix.Aiplayer.DownLoad;

namespace AiplayerDownload
{
    /// <summary>
    /// AiplayerDownload.exe [url file]: downloads url into file with HttpDownLoad, resuming a file
    /// already partly there. Without arguments it starts the portal stand-in in-process with a
    /// 1 MB file, leaves the first 400 KB of it locally, resumes the rest and checks the copy.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length >= 2)
            {
                return Download(args[0], args[1]) ? 0 : 1;
            }
            var folder = Path.Combine(Path.GetTempPath(), "aiplayer-download-" + Guid.NewGuid().ToString("N"));
            var content = Enumerable.Range(0, 1 << 20).Select(i => (byte)(i * 31 + i / 977)).ToArray();
            Directory.CreateDirectory(Path.Combine(folder, "files", "res"));
            File.WriteAllBytes(Path.Combine(folder, "files", "res", "lesson.mp4"), content);
            var local = Path.Combine(folder, "lesson.mp4");
            File.WriteAllBytes(local, content.Take(400 * 1024).ToArray());
            using (var portal = new PortalHost(Path.Combine(folder, "data"), Path.Combine(folder, "files")))
            {
                portal.Start();
                var ok = Download(portal.BaseUrl + "dls/download/res/lesson.mp4", local);
                var same = File.Exists(local) && File.ReadAllBytes(local).SequenceEqual(content);
                Console.WriteLine("range asked: " + portal.Requests.Last().Headers["Range"]);
                Console.WriteLine(same ? "the copy matches the served file" : "the copy differs from the served file");
                Directory.Delete(folder, true);
                return ok && same ? 0 : 1;
            }
        }

        private static bool Download(string url, string file)
        {
            var done = new ManualResetEvent(false);
            var result = false;
            var lastPercent = -10f;
            var download = new HttpDownLoad(null)
            {
                OnDataProcess = (percent, got, total) =>
                {
                    if (percent - lastPercent < 10 && percent < 100) return;
                    lastPercent = percent;
                    Console.WriteLine("{0,5:0.0}%  {1}/{2}", percent, got, total);
                },
                OnDataComplete = (ok, message, error) =>
                {
                    result = ok;
                    Console.WriteLine(message + (error == null ? "" : ": " + error.Message));
                    done.Set();
                }
            };
            Console.WriteLine("downloading " + url + " into " + file + (File.Exists(file) ? " (resuming at " + new FileInfo(file).Length + ")" : ""));
            download.StartDownload(file, url);
            done.WaitOne();
            return result;
        }
    }
}
