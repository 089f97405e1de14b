/*
 * Builds marker strings that wrap a file MD5 between a fixed prefix and suffix, and replaces those
 * markers inside JSON text with real file paths. NewLocalFtp builds a marker and IsLocalFtp and
 * ContainLocalFtp detect one, while FilterLocalFtp resolves markers through the caller's
 * FindFileHandle.
 */
using System;

namespace RalmeNix.DBCommon.Resource
{
    internal class LocalFileUtils
    {
        private const string LocalFilePrefix = "_#_LOCAL_#_#FTP_#_";
        private const string LocalFileSuffix = "_#_FTP_#_#END_#_";

        public static string NewLocalFtp(string fileMd5)
        {
            return LocalFilePrefix+fileMd5+LocalFileSuffix;
        }

        /// <summary>
        /// The prefix may sit anywhere in path, and md5 is the text between it and the first suffix
        /// after it, so "x" + NewLocalFtp("ab12") gives md5 "ab12". md5 stays empty whenever false
        /// is returned.
        /// </summary>
        public static bool IsLocalFtp(string path,out string md5)
        {
            md5 = string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            var idx = path.IndexOf(LocalFilePrefix,StringComparison.Ordinal);
            if (idx >= 0 && path.Length> LocalFilePrefix.Length)
            {
                var endIdx = path.IndexOf(LocalFileSuffix, idx, StringComparison.Ordinal);
                md5 = path.Substring(idx+LocalFilePrefix.Length, endIdx- idx- LocalFilePrefix.Length);
                return true;
            }
            return false;
        }
        public static bool ContainLocalFtp(string path)
        {
            return path.Contains(LocalFilePrefix)&&path.Contains(LocalFileSuffix);
        }


        public static string FilterLocalFtp(string json, FindFileHandle findFile)
        {
            if (string.IsNullOrEmpty(json))
            {
                return json;
            }
            var idx = json.IndexOf(LocalFilePrefix, StringComparison.Ordinal);
            while (idx >= 0)
            {
                var endIdx = json.IndexOf(LocalFileSuffix, idx, StringComparison.Ordinal);
                var fileMd5 = json.Substring(idx + LocalFilePrefix.Length, endIdx - idx-LocalFilePrefix.Length);
                string filePath;
                if (findFile(fileMd5,out filePath))
                {
                    //_#_LOCAL_#_#FTP_#_fileMd5_#_FTP_#_#END_#_
                    var localPath = json.Substring(idx, endIdx + LocalFileSuffix.Length - idx);
                    // Replace swaps every copy of this marker at once, so the rescan from the
                    // start finds only unresolved markers. If the handle cannot resolve one, the
                    // text is returned with the earlier markers already replaced.
                    json = json.Replace(localPath, filePath);
                }
                else
                {
                    return json;
                }
                idx = json.IndexOf(LocalFilePrefix, StringComparison.Ordinal);
            }
            return json;
        }
    }
}
