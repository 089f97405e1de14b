using System;
using System.Globalization;
using System.Windows.Data;
using AddinService.Enum.Resource;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.CommonUIControl.Converts.UriConveter
{
    /// <summary>
    /// A file's address (or name) to the icon of its format, as the resource icons elsewhere are
    /// chosen: the extension gives the format type, the format type the icon.
    /// </summary>
    public class GetIconByFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var url = value as string;
            if (string.IsNullOrEmpty(url))
            {
                return IconTypes.TypeNotFound;
            }
            FormatType formatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(FileUtils.GetFileExtNonePoint(url).ToLower());
            return BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(HotType.WebContent, formatType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// A server-relative address (or file id) to the full address on the resource server.
    /// </summary>
    public class UrlRelatiToAbsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var url = value as string;
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            return ServerUriService.GetServerUriByRelativePathOrFileId(url, null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
