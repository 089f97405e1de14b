using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace MelroRex.LaunchUtils
{
    /// <summary>Packs folders and file lists into zip archives.</summary>
    public class Zipfile
    {
        /// <summary>Tells whether an archive job ended well.</summary>
        public class CompleteEventArgs : EventArgs
        {
            public bool isSuccess { get; set; }

            public string returnMsg { get; set; }
        }

        /// <summary>
        /// Packs the folder's files into the archive, entries named relative to the folder; with
        /// <paramref name="recursive"/> the subfolders too. An existing archive is replaced when
        /// <paramref name="overwrite"/> is set, else the call fails. A failure is logged and gives false.
        /// </summary>
        public bool CompressDirectory(string directory, string zipFile, bool recursive = true, bool overwrite = true)
        {
            try
            {
                var files = Directory.GetFiles(directory, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                return Compress(files, zipFile, directory, overwrite);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "Zipfile.CompressDirectory", directory);
                return false;
            }
        }

        /// <summary>
        /// Packs the files, and every file below a folder named in the list, into the archive, each
        /// entry named by its path relative to <paramref name="rootDir"/> (its bare name when it lies
        /// outside). A failure is logged and gives false.
        /// </summary>
        public bool CompressMultiByIonic(List<string> files, string zipFile, string rootDir, bool overwrite)
        {
            try
            {
                var all = new List<string>();
                foreach (var path in files)
                {
                    if (Directory.Exists(path))
                    {
                        all.AddRange(Directory.GetFiles(path, "*", SearchOption.AllDirectories));
                    }
                    else
                    {
                        all.Add(path);
                    }
                }
                return Compress(all, zipFile, rootDir, overwrite);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "Zipfile.CompressMultiByIonic", zipFile);
                return false;
            }
        }

        private static bool Compress(IEnumerable<string> files, string zipFile, string rootDir, bool overwrite)
        {
            if (File.Exists(zipFile))
            {
                if (!overwrite)
                {
                    return false;
                }
                File.Delete(zipFile);
            }
            var root = Path.GetFullPath(rootDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            using (var archive = ZipFile.Open(zipFile, ZipArchiveMode.Create))
            {
                foreach (var file in files)
                {
                    var full = Path.GetFullPath(file);
                    var name = full.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? full.Substring(root.Length) : Path.GetFileName(full);
                    archive.CreateEntryFromFile(full, name.Replace('\\', '/'));
                }
            }
            return true;
        }
    }
}
