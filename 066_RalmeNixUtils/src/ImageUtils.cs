using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using QRCoder;

namespace RalmeNix.Utils
{
    /// <summary>Thumbnails and QR codes.</summary>
    public static class ImageUtils
    {
        /// <summary>
        /// Writes a thumbnail of the source picture: mode "W" fixes the width (height in
        /// proportion), "H" fixes the height, "HW" fixes both. The extension (".bmp", ".jpg",
        /// ".png", ".gif") picks the format, PNG for any other.
        /// </summary>
        public static void MakeThumbnail(string sourcePath, string thumbnailPath, int width, int height, string mode, string ext)
        {
            using (var stream = new MemoryStream(File.ReadAllBytes(sourcePath)))
            using (var source = Image.FromStream(stream))
            {
                var toWidth = width;
                var toHeight = height;
                switch (mode)
                {
                    case "W":
                        toHeight = source.Height * width / source.Width;
                        break;
                    case "H":
                        toWidth = source.Width * height / source.Height;
                        break;
                }
                using (var thumbnail = new Bitmap(Math.Max(toWidth, 1), Math.Max(toHeight, 1)))
                {
                    using (var graphics = Graphics.FromImage(thumbnail))
                    {
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.SmoothingMode = SmoothingMode.HighQuality;
                        graphics.Clear(System.Drawing.Color.Transparent);
                        graphics.DrawImage(source, new Rectangle(0, 0, thumbnail.Width, thumbnail.Height));
                    }
                    var folder = Path.GetDirectoryName(thumbnailPath);
                    if (!string.IsNullOrEmpty(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }
                    thumbnail.Save(thumbnailPath, Format(ext));
                }
            }
        }

        /// <summary>A QR code of the text, about the given size in pixels, as a frozen WPF picture.</summary>
        public static ImageSource CreateQRCode(string text, int width, int height)
        {
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(text ?? string.Empty, QRCodeGenerator.ECCLevel.Q))
            {
                var modules = data.ModuleMatrix.Count;
                var pixelsPerModule = Math.Max(1, Math.Min(width, height) / modules);
                var png = new PngByteQRCode(data).GetGraphic(pixelsPerModule);
                var image = new BitmapImage();
                using (var stream = new MemoryStream(png))
                {
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = stream;
                    image.DecodePixelWidth = width;
                    image.EndInit();
                }
                image.Freeze();
                return image;
            }
        }

        private static ImageFormat Format(string ext)
        {
            switch ((ext ?? string.Empty).TrimStart('.').ToLowerInvariant())
            {
                case "bmp":
                    return ImageFormat.Bmp;
                case "jpg":
                case "jpeg":
                    return ImageFormat.Jpeg;
                case "gif":
                    return ImageFormat.Gif;
                default:
                    return ImageFormat.Png;
            }
        }
    }
}
