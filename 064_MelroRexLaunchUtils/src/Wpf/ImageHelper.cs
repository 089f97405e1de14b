using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MelroRex.LaunchUtils
{
    /// <summary>Pictures from files, for WPF and for System.Drawing.</summary>
    public static class ImageHelper
    {
        /// <summary>The picture decoded at once, so the file stays free to be changed or deleted.</summary>
        public static ImageSource GetImageSource(string filePath)
        {
            var image = new BitmapImage();
            using (var stream = new MemoryStream(File.ReadAllBytes(filePath)))
            using (var wrapper = new WrappingStream(stream))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = wrapper;
                image.EndInit();
            }
            return image;
        }

        /// <summary>The picture's size in pixels.</summary>
        public static System.Windows.Size GetImageSize(string filePath)
        {
            using (var stream = new MemoryStream(File.ReadAllBytes(filePath)))
            using (var image = Image.FromStream(stream, false, false))
            {
                return new System.Windows.Size(image.Width, image.Height);
            }
        }

        /// <summary>The picture scaled to the size, as a frozen WPF bitmap.</summary>
        public static ImageSource ResizeImage(Image image, int width, int height)
        {
            using (var resized = new Bitmap(width, height))
            {
                using (var graphics = Graphics.FromImage(resized))
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(image, 0, 0, width, height);
                }
                using (var stream = new MemoryStream())
                {
                    resized.Save(stream, ImageFormat.Png);
                    stream.Position = 0;
                    var source = new BitmapImage();
                    source.BeginInit();
                    source.CacheOption = BitmapCacheOption.OnLoad;
                    source.StreamSource = stream;
                    source.EndInit();
                    source.Freeze();
                    return source;
                }
            }
        }

        /// <summary>The file's picture turned clockwise by the angle (a multiple of 90 degrees).</summary>
        public static Bitmap RotateImage(int angle, string filePath)
        {
            Bitmap bitmap;
            using (var stream = new MemoryStream(File.ReadAllBytes(filePath)))
            using (var image = Image.FromStream(stream))
            {
                bitmap = new Bitmap(image);
            }
            switch (((angle % 360) + 360) % 360)
            {
                case 90:
                    bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
                case 180:
                    bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    break;
                case 270:
                    bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;
            }
            return bitmap;
        }
    }
}
