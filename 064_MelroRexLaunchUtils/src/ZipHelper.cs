using System;
using System.IO;
using System.IO.Compression;

namespace MelroRex.LaunchUtils
{
    /// <summary>Unpacks zip archives, telling the progress file by file.</summary>
    public static class ZipHelper
    {
        public delegate void ReportProgressHandler(int percentProgress, string content);

        /// <summary>Raised for each unpacked entry with the percentage reached and the entry's name.</summary>
        public static event ReportProgressHandler ReportProgress;

        /// <summary>
        /// Unpacks the archive into the folder, overwriting files. The percentage told runs up to
        /// <paramref name="progressScale"/> × 100 (0.97 leaves the last steps to the caller). A
        /// failure is written to the log as an error (see <see cref="Log.ErrorCount"/>).
        /// </summary>
        public static void UnZip(string zipPath, string targetFolder, double progressScale)
        {
            try
            {
                using (var archive = ZipFile.OpenRead(zipPath))
                {
                    var count = archive.Entries.Count;
                    var done = 0;
                    var root = Path.GetFullPath(targetFolder);
                    foreach (var entry in archive.Entries)
                    {
                        var target = Path.GetFullPath(Path.Combine(root, entry.FullName));
                        if (!target.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new IOException("Entry outside the target folder: " + entry.FullName);
                        }
                        if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                        {
                            Directory.CreateDirectory(target);
                        }
                        else
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(target));
                            entry.ExtractToFile(target, true);
                        }
                        done++;
                        var handler = ReportProgress;
                        if (handler != null)
                        {
                            handler((int)(done * 100.0 / count * progressScale), entry.FullName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "ZipHelper.UnZip", zipPath);
            }
        }
    }
}
