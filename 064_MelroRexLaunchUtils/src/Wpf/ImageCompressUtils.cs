using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MelroRex.LaunchUtils
{
    /// <summary>Makes pictures small enough to upload, and saves WPF elements as pictures.</summary>
    public static class ImageCompressUtils
    {
        /// <summary>
        /// Picture kinds by extension. Callers name them in several spellings; each spelling of a
        /// kind has the same value (None: not a picture that can be compressed).
        /// </summary>
        public enum ImageType
        {
            None = 0,
            none = None,
            FileType_Else = None,
            Web = None,
            zip = None,
            JPG = 1,
            jpeg = JPG,
            PNG = 2,
            Png = PNG,
            FileType_PNG = PNG,
            Gif = 3,
            BMP = 4,
            Bmp = BMP,
            ICON = 5,
        }

        /// <summary>The kind of an extension ("jpg", ".PNG").</summary>
        public static ImageType GetImageType(string ext)
        {
            switch ((ext ?? string.Empty).TrimStart('.').ToLowerInvariant())
            {
                case "jpg":
                case "jpeg":
                    return ImageType.JPG;
                case "png":
                    return ImageType.PNG;
                case "gif":
                    return ImageType.Gif;
                case "bmp":
                    return ImageType.BMP;
                case "ico":
                    return ImageType.ICON;
                default:
                    return ImageType.None;
            }
        }

        /// <summary>
        /// Writes a copy of the picture into the folder, lowering JPEG quality and then the size
        /// step by step until the copy is below the limit in MB (or no step is left). False for
        /// kinds that can't be compressed (None, Gif, ICON) and for failures.
        /// </summary>
        public static bool CompressImage(string filePath, ImageType type, int limitSizeMb, string saveFolder, ref string compressedPath)
        {
            if (!CanCompress(type))
            {
                return false;
            }
            try
            {
                Directory.CreateDirectory(saveFolder);
                var target = Path.Combine(saveFolder, Path.GetFileName(filePath));
                var limit = limitSizeMb * 1024L * 1024L;
                using (var source = Load(filePath))
                {
                    var scale = 1.0;
                    var quality = 90L;
                    do
                    {
                        Save(source, type, (int)(source.Width * scale), (int)(source.Height * scale), quality, target);
                        if (new FileInfo(target).Length < limit)
                        {
                            break;
                        }
                        if (type == ImageType.JPG && quality > 30)
                        {
                            quality -= 20;
                        }
                        else
                        {
                            scale *= 0.8;
                        }
                    }
                    while (source.Width * scale >= 16 && source.Height * scale >= 16);
                }
                compressedPath = target;
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "ImageCompressUtils.CompressImage", filePath);
                return false;
            }
        }

        /// <summary>
        /// Writes the picture to the target, scaled down (keeping its proportions) to fit the
        /// box; <paramref name="level"/> lowers JPEG quality by ten per step (2 gives 80).
        /// </summary>
        public static void CompressImage(string filePath, ImageType type, int level, int maxWidth, int maxHeight, string targetPath)
        {
            using (var source = Load(filePath))
            {
                var scale = Math.Min(1.0, Math.Min((double)maxWidth / source.Width, (double)maxHeight / source.Height));
                var folder = Path.GetDirectoryName(targetPath);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                Save(source, CanCompress(type) ? type : ImageType.JPG, (int)(source.Width * scale), (int)(source.Height * scale), Quality(level), targetPath);
            }
        }

        /// <summary>
        /// Writes a smaller copy of the picture into the folder: <paramref name="level"/> lowers
        /// JPEG quality by ten per step, each <paramref name="sizeSteps"/> step scales the sides by
        /// 0.8, and <paramref name="limitWidth"/> caps the width at 1920 pixels.
        /// </summary>
        public static bool CompressImage(string filePath, ImageType type, int level, bool limitWidth, int sizeSteps, string saveFolder, out string compressedPath)
        {
            compressedPath = null;
            if (!CanCompress(type))
            {
                return false;
            }
            try
            {
                Directory.CreateDirectory(saveFolder);
                var target = Path.Combine(saveFolder, Path.GetFileName(filePath));
                using (var source = Load(filePath))
                {
                    var scale = Math.Pow(0.8, Math.Max(0, sizeSteps));
                    if (limitWidth && source.Width * scale > 1920)
                    {
                        scale = 1920.0 / source.Width;
                    }
                    Save(source, type, (int)(source.Width * scale), (int)(source.Height * scale), Quality(level), target);
                }
                compressedPath = target;
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "ImageCompressUtils.CompressImage", filePath);
                return false;
            }
        }

        /// <summary>Saves what the element shows, at its actual size and 96 DPI, as a PNG, JPEG, BMP or GIF file.</summary>
        public static void SaveFrameworkElementToImage(FrameworkElement element, ImageType type, string filePath)
        {
            var width = (int)Math.Ceiling(element.ActualWidth);
            var height = (int)Math.Ceiling(element.ActualHeight);
            var bitmap = new RenderTargetBitmap(Math.Max(width, 1), Math.Max(height, 1), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);
            BitmapEncoder encoder;
            switch (type)
            {
                case ImageType.JPG:
                    encoder = new JpegBitmapEncoder();
                    break;
                case ImageType.BMP:
                    encoder = new BmpBitmapEncoder();
                    break;
                case ImageType.Gif:
                    encoder = new GifBitmapEncoder();
                    break;
                default:
                    encoder = new PngBitmapEncoder();
                    break;
            }
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            var folder = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            using (var stream = File.Create(filePath))
            {
                encoder.Save(stream);
            }
        }

        private static bool CanCompress(ImageType type)
        {
            return type == ImageType.JPG || type == ImageType.PNG || type == ImageType.BMP;
        }

        private static long Quality(int level)
        {
            return Math.Max(10, Math.Min(100, 100 - 10 * level));
        }

        private static Bitmap Load(string filePath)
        {
            using (var stream = new MemoryStream(File.ReadAllBytes(filePath)))
            using (var image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }

        private static void Save(Image source, ImageType type, int width, int height, long quality, string target)
        {
            using (var resized = new Bitmap(Math.Max(width, 1), Math.Max(height, 1)))
            {
                using (var graphics = Graphics.FromImage(resized))
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(source, 0, 0, resized.Width, resized.Height);
                }
                if (type == ImageType.JPG)
                {
                    var codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                    using (var parameters = new EncoderParameters(1))
                    {
                        parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                        resized.Save(target, codec, parameters);
                    }
                }
                else
                {
                    resized.Save(target, type == ImageType.BMP ? ImageFormat.Bmp : ImageFormat.Png);
                }
            }
        }
    }
}
