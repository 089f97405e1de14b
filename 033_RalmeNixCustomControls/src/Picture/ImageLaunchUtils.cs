using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using MelroRex.LaunchUtils;

namespace RalmeNix.CustomControls.Picture
{
    /// <summary>
    /// Picture file helpers of the picture viewer.
    /// </summary>
    internal static class ImageLaunchUtils
    {
        /// <summary>
        /// EXIF tag of the camera's orientation.
        /// </summary>
        private const int OrientationId = 0x0112;

        /// <summary>
        /// Turns the file's picture upright as its EXIF orientation says and saves it without the
        /// tag, so the viewer and the size read afterwards show it as taken. A file without the
        /// tag, or upright already, is left as it is.
        /// </summary>
        public static void ExifImage(string path)
        {
            try
            {
                using (var stream = new MemoryStream(File.ReadAllBytes(path)))
                using (var image = Image.FromStream(stream))
                {
                    if (!image.PropertyIdList.Contains(OrientationId)) return;
                    var flip = GetRotateFlip(image.GetPropertyItem(OrientationId).Value[0]);
                    if (flip == RotateFlipType.RotateNoneFlipNone) return;
                    var format = image.RawFormat;
                    image.RotateFlip(flip);
                    image.RemovePropertyItem(OrientationId);
                    image.Save(path, format.Equals(ImageFormat.MemoryBmp) ? ImageFormat.Png : format);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "ExifImage", path);
            }
        }

        /// <summary>
        /// The picture's size in pixels; 0 by 0 when the file can't be read as a picture.
        /// </summary>
        public static System.Windows.Size GetImageSize(string path)
        {
            try
            {
                return ImageHelper.GetImageSize(path);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "GetImageSize", path);
                return new System.Windows.Size(0, 0);
            }
        }

        /// <summary>
        /// The turn that makes a picture with this EXIF orientation (1 to 8) upright.
        /// </summary>
        private static RotateFlipType GetRotateFlip(int orientation)
        {
            switch (orientation)
            {
                case 2: return RotateFlipType.RotateNoneFlipX;
                case 3: return RotateFlipType.Rotate180FlipNone;
                case 4: return RotateFlipType.Rotate180FlipX;
                case 5: return RotateFlipType.Rotate90FlipX;
                case 6: return RotateFlipType.Rotate90FlipNone;
                case 7: return RotateFlipType.Rotate270FlipX;
                case 8: return RotateFlipType.Rotate270FlipNone;
                default: return RotateFlipType.RotateNoneFlipNone;
            }
        }
    }
}
