/*
 * Picks an IconTypes value from a resource's content subtype and file extension, for a
 * multi-binding with at least three values. The subtype comes from values[0], or from values[1]
 * when values[0] is null or unset, and values[2] gives the extension. The resource type service
 * turns the extension into a FormatType and the subtype into a HotType. The icon service then maps
 * that pair to the icon.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessCommon;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.CommonUIControl.Converts
{
    /// <summary>
    /// 通过知识点类型和后缀名获取正确的图标
    /// </summary>
    public class IcoMultiTypeConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length >= 3)
            {
                string subContentType;
                String fileExt = string.Empty;
                if (values[0] != null)
                {
                    // An unset binding on values[0] falls back to values[1], just like a null
                    // value; if both are missing, the subtype is an empty string.
                    if (values[0] == DependencyProperty.UnsetValue)
                    {
                        if (values[1] != null && values[1] != DependencyProperty.UnsetValue) subContentType = values[1].ToString();
                        else subContentType = "";
                    }
                    else subContentType = values[0].ToString();
                }
                else
                {
                    if (values[1] != null && values[1] != DependencyProperty.UnsetValue) subContentType = values[1].ToString();
                    else subContentType = "";
                }
                if (values[2] != null)
                {
                    fileExt = values[2].ToString();
                    // Strips one leading dot, so ".PDF" becomes "PDF" and is then lowercased to
                    // "pdf" for the lookup.
                    if (fileExt.StartsWith(".")) fileExt = fileExt.Substring(1, fileExt.Length - 1);
                }

                IResourceTypeService service = BusinessFactory.GetInstance().GetResourceTypeService();

                FormatType formatType = service.GetFormatTypeByExt(fileExt.ToLower());
                // The subtype is passed as is; only the extension is lowercased.
                HotType hotType = service.GetHotTypeBySubContentType(subContentType);

                IconTypes iconTypeStr = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(hotType, formatType);

                return iconTypeStr;
            }
            // Reached for a null array or one with fewer than three entries.
            return IconTypes.TypeNotFound;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
