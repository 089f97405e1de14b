/*
 * Builds an image URL from three bound values: a relative path or file id, a compress tag used as
 * the width, and a maximum height. ServerUriService resolves the path, and when a tag is present,
 * width and height query parameters are appended.
 */
using System;


using System.Windows.Data;
using System.Windows;
using RalmeNix.BusinessCommon.ServerConfig;

namespace RalmeNix.WorksLibrary.Convert
{
    /// <summary>
    /// 转换器图片路径转化器
    /// </summary>
    public class SnapshotMultiImageConvet : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than three values, an unset path or a null path all return an empty string.
            if (values != null && values.Length > 2 
                && values[0] != DependencyProperty.UnsetValue 
                && values[0] != null)
            {
                var relativePath = values[0].ToString();
                // A null compress tag is treated as empty.
                var compressTag = values[1] == null ? null : values[1].ToString();
                var maxHeight = 180.0;
                if (values[2] != null)
                {
                    // A failed parse sets maxHeight to 0, and a parsed value is capped at 300, so
                    // "450" gives 300, while a null third value keeps 180.
                    double.TryParse(values[2].ToString(), out maxHeight);
                    maxHeight = maxHeight > 300 ? 300 : maxHeight;
                }
                if (string.IsNullOrEmpty(compressTag))
                {
                    return ServerUriService.GetServerUriByRelativePathOrFileId(relativePath, null);
                }
                else
                {
                    return ServerUriService.GetServerUriByRelativePathOrFileId(relativePath, null) + "?width=" + compressTag + "&height=" + maxHeight;
                }
               
            }
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
