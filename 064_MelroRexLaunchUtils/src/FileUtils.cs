using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace MelroRex.LaunchUtils
{
    /// <summary>
    /// Files and folders: names and extensions of paths and URLs (with either slash), sizes,
    /// kinds of files by extension, copies and deletes. The kind checks take a path, a URL or a
    /// bare extension ("mp4", "paper") and ignore letter case.
    /// </summary>
    public static class FileUtils
    {
        private static readonly string[] AudioExts = { "mp3", "mid", "audio", "aac", "wma", "wav" };
        private static readonly string[] VideoExts = { "mp4", "mov", "mpg", "wmv", "avi", "3gp", "mkv", "rmvb", "rm", "flv" };
        private static readonly string[] ImageExts = { "jpg", "gif", "png", "img", "image", "jpeg", "bmp" };
        private static readonly string[] OfficeExts = { "doc", "docx", "ppt", "pptx", "xls", "xlsx" };
        private static readonly string[] WebExts = { "xml", "html", "chm", "mht", "htm" };

        /// <summary>The types a resource may be uploaded or pushed as.</summary>
        private static readonly string[] SupportedExts =
        {
            "txt", "doc", "docx", "ppt", "pptx", "xls", "xlsx", "swf", "mp3", "mp4", "flv", "mov",
            "3gp", "zip", "jpg", "png", "pdf", "gif", "zhtml"
        };

        /// <summary>The types the program can open itself, besides running an exe.</summary>
        private static readonly string[] OwnExts = { "txt", "zip", "swf", "animation", "st4", "dcf", "zip_mm", "pdf", "zhtml", "online" };

        public static long GetFileSize(string filePath)
        {
            return File.Exists(filePath) ? new FileInfo(filePath).Length : 0;
        }

        public static double GetFileSizeByKb(string filePath)
        {
            return GetFileSize(filePath) / 1024.0;
        }

        public static double GetFileSizeByMb(string filePath)
        {
            return GetFileSize(filePath) / 1024.0 / 1024.0;
        }

        public static double FileSizeMBbyB(long bytes)
        {
            return bytes / 1024.0 / 1024.0;
        }

        /// <summary>A byte count as a whole number and a unit without a space: "512B", "12KB", "3MB", "1GB", "2TB".</summary>
        public static string FileSize(long bytes)
        {
            string unit;
            var value = Scale(bytes, out unit);
            return Math.Round(value).ToString("0", CultureInfo.InvariantCulture) + unit;
        }

        /// <summary>A byte count with two decimals and a unit without a space: "1.50MB".</summary>
        public static string FileSize2(long bytes)
        {
            string unit;
            var value = Scale(bytes, out unit);
            return value.ToString("0.00", CultureInfo.InvariantCulture) + unit;
        }

        /// <summary>MD5 of a file's bytes as 32 lower-case hex digits; empty when the file can't be read.</summary>
        public static string GetMd5HashFromFile(string filePath)
        {
            try
            {
                using (var md5 = MD5.Create())
                using (var stream = File.OpenRead(filePath))
                {
                    return ToHex(md5.ComputeHash(stream));
                }
            }
            catch (IOException)
            {
                return string.Empty;
            }
            catch (UnauthorizedAccessException)
            {
                return string.Empty;
            }
        }

        /// <summary>SHA-1 of a text's UTF-8 bytes as 40 lower-case hex digits.</summary>
        public static string HashStringBySha1(string text)
        {
            using (var sha1 = SHA1.Create())
            {
                return ToHex(sha1.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)));
            }
        }

        public static bool Exists(this string filePath)
        {
            return File.Exists(filePath);
        }

        /// <summary>The name after the last slash, extension included.</summary>
        public static string GetFileName(string path)
        {
            var name = StripQuery(path);
            var slash = name.LastIndexOfAny(new[] { '\\', '/' });
            return slash < 0 ? name : name.Substring(slash + 1);
        }

        /// <summary>The name after the last slash without its extension.</summary>
        public static string GetFileNameNoneExt(this string path)
        {
            var name = GetFileName(path);
            var dot = name.LastIndexOf('.');
            return dot < 0 ? name : name.Substring(0, dot);
        }

        /// <summary>The folder part up to and including the last slash; empty without a slash.</summary>
        public static string GetFilePath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            var slash = path.LastIndexOfAny(new[] { '\\', '/' });
            return slash < 0 ? string.Empty : path.Substring(0, slash + 1);
        }

        /// <summary>The extension with its dot (".mp4"), as written; empty when the name has none.</summary>
        public static string GetFileExt(string path)
        {
            var name = GetFileName(path);
            var dot = name.LastIndexOf('.');
            return dot < 0 ? string.Empty : name.Substring(dot);
        }

        /// <summary>
        /// The extension without its dot ("mp4"), as written. A text without a dot is taken as a
        /// bare extension and given back whole.
        /// </summary>
        public static string GetFileExtNonePoint(this string path)
        {
            var name = GetFileName(path);
            var dot = name.LastIndexOf('.');
            return dot < 0 ? name : name.Substring(dot + 1);
        }

        /// <summary>The extension without its dot ("mp4"), as written; empty when the name has none.</summary>
        public static string GetFileExtNonePoint2(this string path)
        {
            var ext = GetFileExt(path);
            return ext.Length == 0 ? ext : ext.Substring(1);
        }

        public static bool IsAudio(string path)
        {
            return IsKind(path, AudioExts);
        }

        public static bool IsVideo(this string path)
        {
            return IsKind(path, VideoExts);
        }

        public static bool IsImage(this string path)
        {
            return IsKind(path, ImageExts);
        }

        public static bool IsOfficeFile(this string path)
        {
            return IsKind(path, OfficeExts);
        }

        public static bool IsText(string path)
        {
            return IsKind(path, "txt");
        }

        public static bool IsZip(string path)
        {
            return IsKind(path, "zip");
        }

        public static bool IsFlash(string path)
        {
            return IsKind(path, "swf");
        }

        public static bool IsZhtml(string path)
        {
            return IsKind(path, "zhtml");
        }

        public static bool IsOnline(string path)
        {
            return IsKind(path, "online");
        }

        public static bool IsPaper(this string path)
        {
            return IsKind(path, "paper");
        }

        /// <summary>Whether a file of this type may be uploaded or pushed as a resource.</summary>
        public static bool CanSupportFileType(string path)
        {
            return IsKind(path, SupportedExts);
        }

        /// <summary>Whether the program can open a file of this type (or run it, for an exe).</summary>
        public static bool CanExecuteFileType(string path)
        {
            return IsKind(path, "exe") || IsKind(path, OwnExts) || IsKind(path, AudioExts) || IsKind(path, VideoExts)
                   || IsKind(path, ImageExts) || IsKind(path, OfficeExts) || IsKind(path, WebExts);
        }

        /// <summary>Whether an existing file is held open by someone so that it can't be opened exclusively.</summary>
        public static bool IsEmploy(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }
            try
            {
                using (new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
        }

        public static bool IsFileInUse(string filePath)
        {
            return IsEmploy(filePath);
        }

        /// <summary>Whether the file exists and can be opened for reading.</summary>
        public static bool IsCanRead(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }
            try
            {
                using (new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    return true;
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>The first file under the folder (its subfolders included) with the extension.</summary>
        public static bool FindFileByExt(string folder, string ext, out string filePath)
        {
            filePath = null;
            if (!Directory.Exists(folder))
            {
                return false;
            }
            var pattern = "*." + ext.TrimStart('.');
            filePath = Directory.GetFiles(folder, pattern, SearchOption.AllDirectories).FirstOrDefault();
            return filePath != null;
        }

        /// <summary>Makes the folder when it is missing.</summary>
        public static void CreatePath(string folder)
        {
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        /// <summary>Makes the folder a file path lies in when it is missing.</summary>
        public static void CreatFilePath(string filePath)
        {
            CreatePath(GetFilePath(filePath).TrimEnd('\\', '/'));
        }

        /// <summary>Copies a file, overwriting the target and making its folder when missing.</summary>
        public static void Copy(string source, string target, bool overwrite = true)
        {
            CreatFilePath(target);
            File.Copy(source, target, overwrite);
        }

        /// <summary>Copies a folder with everything in it, overwriting files of the same name.</summary>
        public static void CopyDirectory(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }
            foreach (var folder in Directory.GetDirectories(source))
            {
                CopyDirectory(folder, Path.Combine(target, Path.GetFileName(folder)));
            }
        }

        public static bool DeleteFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.SetAttributes(filePath, FileAttributes.Normal);
                    File.Delete(filePath);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>Deletes a folder with everything in it; false when something could not be deleted.</summary>
        public static bool DeleteDir(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return true;
            }
            var done = DeleteDirButSelf(folder);
            try
            {
                Directory.Delete(folder, true);
                return done;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public static bool DeleteWholeDir(string folder)
        {
            return DeleteDir(folder);
        }

        /// <summary>Deletes everything in a folder and keeps the folder; false when something could not be deleted.</summary>
        public static bool DeleteDirButSelf(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return true;
            }
            var done = true;
            foreach (var file in Directory.GetFiles(folder))
            {
                done &= DeleteFile(file);
            }
            foreach (var sub in Directory.GetDirectories(folder))
            {
                done &= DeleteDir(sub);
            }
            return done;
        }

        private static bool IsKind(string path, params string[] exts)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            var ext = GetFileExtNonePoint(path).ToLowerInvariant();
            return exts.Contains(ext);
        }

        /// <summary>A URL without its query and fragment; other text as it is.</summary>
        private static string StripQuery(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            if (path.Contains("://"))
            {
                var end = path.IndexOfAny(new[] { '?', '#' });
                if (end >= 0)
                {
                    return path.Substring(0, end);
                }
            }
            return path;
        }

        private static double Scale(long bytes, out string unit)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = bytes;
            var index = 0;
            while (value >= 1024 && index < units.Length - 1)
            {
                value /= 1024;
                index++;
            }
            unit = units[index];
            return value;
        }

        private static string ToHex(byte[] bytes)
        {
            var text = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
            {
                text.Append(b.ToString("x2"));
            }
            return text.ToString();
        }
    }
}
