namespace MelroRex.LaunchUtils
{
    /// <summary>Names, extensions, sizes and media kinds of files; the same rules as <see cref="FileUtils"/>.</summary>
    public static class FileHelper
    {
        public enum MediaType
        {
            Other,
            Audio,
            Video,
        }

        public static string GetFileExt(string path)
        {
            return FileUtils.GetFileExt(path);
        }

        public static string GetFileExtNonePoint(string path)
        {
            return FileUtils.GetFileExtNonePoint(path);
        }

        public static string GetFileName(string path)
        {
            return FileUtils.GetFileName(path);
        }

        public static string GetFileNameNoneExt(string path)
        {
            return FileUtils.GetFileNameNoneExt(path);
        }

        public static long GetFileSize(string path)
        {
            return FileUtils.GetFileSize(path);
        }

        public static double GetFileSizeByMB(string path)
        {
            return FileUtils.GetFileSizeByMb(path);
        }

        /// <summary>Whether a file or extension is audio, video or something else.</summary>
        public static MediaType GetMediaType(string pathOrExt)
        {
            if (FileUtils.IsAudio(pathOrExt))
            {
                return MediaType.Audio;
            }
            return FileUtils.IsVideo(pathOrExt) ? MediaType.Video : MediaType.Other;
        }
    }
}
