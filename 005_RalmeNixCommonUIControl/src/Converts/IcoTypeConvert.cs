/*
 * Maps a file extension to an IconTypes value. The resource is always treated as
 * HotType.WebContent, so the extension alone decides the icon.
 */
using System;
using System.Windows;
using System.Windows.Data;
using AddinService.Enum.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.CommonUIControl.Converts
{
    public class IcoTypeConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != DependencyProperty.UnsetValue && value != null)
            {
                string ext = value.ToString();
                // A leading dot is removed and the rest lowercased, so ".DOCX" is looked up as
                // "docx".
                if (ext.StartsWith(".")) ext = ext.Substring(1, ext.Length - 1);
                FormatType formatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext.ToLower());

                IconTypes iconTypeStr = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(HotType.WebContent, formatType);

                return iconTypeStr;
            }
            // Null or unset input gives TypeNotFound instead of calling the services.
            return IconTypes.TypeNotFound;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
