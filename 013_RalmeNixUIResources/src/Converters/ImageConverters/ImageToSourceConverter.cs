/*
 * Value converter that turns a file path into a BitmapImage for an image binding. The image is
 * loaded fully into memory. A value that fails StringUtils.IsImageName gives null. A path that
 * does not exist, that FileUtils.IsEmploy returns true for, or that fails to load is returned as
 * the plain string instead of an image.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using MelroRex.LaunchUtils;
using System.IO;

namespace RalmeNix.UIResources.Converters.ImageConverters
{
    /// <summary>
    /// ImageToSourceConverter
    /// </summary>
    public class ImageToSourceConverter : IValueConverter
    {
        /// <summary>
        /// 重写转换方法
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public Object Convert(object value, Type targetType,
            Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            // Any object is accepted through ToString, so the bound value need not be a string.
            string tempPath = value.ToString();
            if (string.IsNullOrEmpty(tempPath))
            {
                return null;
            }
            // A rejected name gives null, meaning no image at all, unlike the later checks, which
            // return the path string.
            if (!StringUtils.IsImageName(tempPath))
            {
                return null;
            }
            if (!File.Exists(tempPath))
            {
                return tempPath;
            }
            if (FileUtils.IsEmploy(tempPath))
            {
                return tempPath;
            }
            try
            {
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                // These settings are only accepted between BeginInit and EndInit. OnLoad reads the
                // whole image during EndInit, so the file is not kept open afterwards.
                // IgnoreColorProfile skips embedded color profiles.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                // UriKind.Absolute makes a relative path throw UriFormatException here, and the
                // catch below then returns the path.
                bi.UriSource = new Uri(tempPath, UriKind.Absolute);
                bi.EndInit();
                return bi.Clone();
            }
            catch (Exception)
            {
                return tempPath;
            }

        }

        /// <summary>
        /// 转换回值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
