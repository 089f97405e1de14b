using System.IO;

namespace MelroRex.LaunchUtils
{
    /// <summary>Picture formats told apart by their first bytes.</summary>
    public enum ImageType
    {
        Unknown,
        JPG,
        GIF,
        PNG,
        BMP,
    }

    public static class ImageTypeCheck
    {
        /// <summary>The format the file's first bytes show; Unknown for anything else or a file that can't be read.</summary>
        public static ImageType CheckImageType(string filePath)
        {
            var head = new byte[4];
            try
            {
                using (var stream = File.OpenRead(filePath))
                {
                    if (stream.Read(head, 0, head.Length) < 2)
                    {
                        return ImageType.Unknown;
                    }
                }
            }
            catch (IOException)
            {
                return ImageType.Unknown;
            }
            catch (System.UnauthorizedAccessException)
            {
                return ImageType.Unknown;
            }
            if (head[0] == 0xFF && head[1] == 0xD8)
            {
                return ImageType.JPG;
            }
            if (head[0] == 0x89 && head[1] == 0x50 && head[2] == 0x4E && head[3] == 0x47)
            {
                return ImageType.PNG;
            }
            if (head[0] == 0x47 && head[1] == 0x49 && head[2] == 0x46)
            {
                return ImageType.GIF;
            }
            if (head[0] == 0x42 && head[1] == 0x4D)
            {
                return ImageType.BMP;
            }
            return ImageType.Unknown;
        }
    }
}
