using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalmeNix.GeneralFile.Types
{
    /// <summary>
    /// Loads an icon from the program's icon folder, or the add-in's own icon of that type when the
    /// file is not there.
    /// </summary>
    public static class ResImageHelper
    {
        public static ImageSource LoadFromLocal(string path, Icon32 defaultIcon)
        {
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(path, UriKind.Absolute);
                image.EndInit();
                image.Freeze();
                return image;
            }
            return new BitmapImage(new Uri("pack://application:,,,/RalmeNix.GeneralFile;component/Resources/Icon32/" + GetIconFileName(defaultIcon), UriKind.Absolute));
        }

        /// <summary>
        /// The file name of the type's own icon, e.g. pdf_32.png; THREE_GP is 3gp_32.png.
        /// </summary>
        public static string GetIconFileName(Icon32 icon)
        {
            switch (icon)
            {
                case Icon32.THREE_GP:
                    return "3gp_32.png";
                case Icon32.UNKNOW:
                    return "unknowFile_32.png";
                default:
                    return icon.ToString().ToLowerInvariant() + "_32.png";
            }
        }
    }
}
