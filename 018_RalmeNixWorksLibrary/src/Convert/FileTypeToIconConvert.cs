/*
 * Maps a WorksFileTypes value to an icon resource, looking each key up through a new
 * FrameworkElement and falling back to AiIconDefault for types without a case.
 */
using System;
using System.Windows.Data;
using System.Windows;
using RalmeNix.JsonModel.WorksLibrary;

namespace RalmeNix.WorksLibrary.Convert
{
    /// <summary>
    /// 作品类型转换为对于的文件图标
    /// </summary>
    public class FileTypeToIconConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The element has no parent, so TryFindResource resolves only through application and
            // theme resources, and it returns null rather than throwing when a key is missing.
            FrameworkElement res = new FrameworkElement();
            switch ((WorksFileTypes)value)
            {
                case WorksFileTypes.PicturesFile:
                    return res.TryFindResource("WorksPicturesFileIcon");
                case WorksFileTypes.PhotographFile:
                    return res.TryFindResource("WorksPhotographFileIcon");
                case WorksFileTypes.ThinkGraph:
                    return res.TryFindResource("WorksMindMapFileIcon");
                case WorksFileTypes.Video:
                    return res.TryFindResource("WorksMicroVideoFileIcon");
                case WorksFileTypes.WorksCatalog:
                    return res.TryFindResource("WorksCatalogIcon");
            }
            // Any enum member without a case above lands here.
            return res.TryFindResource("AiIconDefault");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
