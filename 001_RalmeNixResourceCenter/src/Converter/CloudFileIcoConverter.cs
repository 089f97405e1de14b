/*
 * Turns a cloud file's extension into the icon brush shown beside it. The extension is lower-cased
 * and mapped to a format type, that format is mapped to a cloud-file icon key, and the key is
 * looked up as a resource.
 */
using System;
using AddinService.Enum.Resource;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using RalmeNix.BusinessCommon;
using MelroRex.LaunchUtils;
using System.Windows;
using System.Windows.Automation;

namespace RalmeNix.ResourceCenter.Converter
{
    public class CloudFileIcoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A new element outside any tree has no resources of its own, so TryFindResource here
            // resolves against application and theme resources.
            FrameworkElement rootMaster = new FrameworkElement();
            if (value == DependencyProperty.UnsetValue || value == null)
            {
  
                // A null or unset extension shows the brush keyed "None". A resource that is not a
                // VisualBrush yields null.
                return rootMaster.TryFindResource("None") as VisualBrush;
            }
            var extension = (value as string) ?? string.Empty;
            FormatType formatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(extension.ToLower());
            string iconKey = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(HotType.CloudFile, formatType).EnumToString();

            return rootMaster.TryFindResource(iconKey) as VisualBrush;
           
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
