/*
 * Picks the image source for a resource thumbnail from three bound values: a fallback URL, a
 * platform icon path or file id, and a flag that gates the whole conversion. In offline runs, and
 * in platform runs with no icon, the URL goes to the offline picture provider. Otherwise the icon
 * is resolved to a server URI.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.ResourceCenter.Service;
using AddinService.Enum;
using static AddinService.Interface.CoreService;
using RalmeNix.BusinessCommon;
using AddinService.Enum.Resource;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceCenter.Converter
{
    public class IconUriConveter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            //无参数生成图
            if (values == null || values.Length < 3)
            {
                return string.Empty;
            }

            // The flag passes when it is null, when it renders as an empty string, or when it is
            // the string "1". An int 1 fails the Equals check, so it returns an empty string.
            if (!string.IsNullOrEmpty(values[2]?.ToString()) && !"1".Equals(values[2]))
            {
                return string.Empty;
            }

            //离线包环境
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                var url = values[0];
                return FlowFactory.GetOfflinePictureProvider().RunSync(url);
            }

            //平台环境
            var icon = (values[1] ?? string.Empty).ToString();
            if (string.IsNullOrEmpty(icon))
            {
                var url = values[0];
                return FlowFactory.GetOfflinePictureProvider().RunSync(url);
            }
            else
            {
                return ServerUriService.GetServerUriByRelativePathOrFileId(icon, null);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }


     


    }
}
