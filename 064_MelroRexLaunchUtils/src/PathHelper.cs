using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace MelroRex.LaunchUtils
{
    /// <summary>Checks of install paths typed by the user.</summary>
    public static class PathHelper
    {
        /// <summary>Whether the drive of the path exists; <paramref name="rootPath"/> is its root ("D:\"), empty for a path without one.</summary>
        public static bool DiskPartitionExists(string path, out string rootPath)
        {
            rootPath = string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            try
            {
                rootPath = Path.GetPathRoot(path);
            }
            catch (ArgumentException)
            {
                return false;
            }
            if (string.IsNullOrEmpty(rootPath))
            {
                return false;
            }
            var root = rootPath;
            return DriveInfo.GetDrives().Any(drive => string.Equals(drive.Name, root, StringComparison.OrdinalIgnoreCase))
                   || Directory.Exists(rootPath);
        }

        /// <summary>Whether the text is a full path on a drive ("D:\Folder\…") without characters a path can't hold.</summary>
        public static bool FilePathRight(string path)
        {
            if (string.IsNullOrEmpty(path) || !Regex.IsMatch(path, @"^[A-Za-z]:\\"))
            {
                return false;
            }
            var rest = path.Substring(2);
            return rest.IndexOfAny(Path.GetInvalidPathChars()) < 0 && rest.IndexOfAny(new[] { ':', '*', '?', '"', '<', '>', '|', '/' }) < 0;
        }
    }
}
