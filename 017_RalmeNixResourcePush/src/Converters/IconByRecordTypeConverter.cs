/*
 * Picks the icon for a record row from two bound strings: a record type code, and for resource
 * pushes an online marker or a file extension. Type codes map straight to icons. Code "6" goes on
 * to resolve the extension into a format through the business service factory and maps that format
 * instead. Input it does not recognise yields the PdfText default, including a wrong value count
 * or non-string values.
 */
using AddinService.Enum.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.UIResources.Enums;
using System;
using System.Windows.Data;

namespace RalmeNix.ResourcePush.Converters
{
    /// <summary>
    /// 根据记录类型获取图标
    /// </summary>
    public class IconByRecordTypeConverter : IMultiValueConverter
    {
        /// <summary>
        /// The result is an IconTypes enum value, not an image source.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This default is kept on every unmatched path: wrong input shape, an unknown type
            // code such as "7", or a format with no case below.
            IconTypes image = IconTypes.PdfText;
            // Both values must be strings. A null or non-string in either slot skips the switch
            // and returns PdfText.
            if (values.Length == 2 && values[0] is string && values[1] is string)
            {
                switch (values[0].ToString())
                {
                    // 随机课堂
                    case "0":
                        image = IconTypes.RocketRandomNoneColor;
                        break;
                    // 讨论
                    case "1":
                        image = IconTypes.DiscussNoneColor;
                        break;
                    // 抢答
                    case "2":
                        image = IconTypes.RushNoneColor;
                        break;
                    // 拍照美编
                    case "3":
                        image = IconTypes.PictureFormatNoneColor;
                        break;
                    // 内容评学
                    case "4":
                        image = IconTypes.VideoNoneColor;
                        break;
                    // 答题
                    case "5":
                        image = IconTypes.AnswerNoneColor;
                        break;
                    // 微课
                    case "8":
                        image = IconTypes.VideoIconNoneColor;
                        break;
                    //资源推送
                    case "6":
                        // The second value is lowercased before the comparison, so "Online" and
                        // "ONLINE" also select the online icon. This check runs before any
                        // extension lookup.
                        if (values[1].ToString().ToLower().Equals("online"))
                        {
                            image = IconTypes.OnlineIcon;
                        }
                        else
                        {
                            // The extension is lowercased first, so "PDF" and "pdf" reach the
                            // format lookup as the same string.
                            switch (BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(values[1].ToString().ToLower()))
                            {
                                // JPG sets nothing, so an image extension shows the PdfText
                                // default, the same as an unlisted format.
                                case FormatType.JPG:
                                    break;
                                // word
                                case FormatType.DOC:
                                    image = IconTypes.WordNoneColor;
                                    break;
                                // 书包
                                case FormatType.MY:
                                    image = IconTypes.BagIcon;
                                    break;
                                // ppt
                                case FormatType.Ppt:
                                    image = IconTypes.PptNoneColor;
                                    break;
                                // 视
                                case FormatType.MP4:
                                    // This shares VideoNoneColor with record type "4", so a pushed
                                    // MP4 and a type "4" record get the same icon.
                                    image = IconTypes.VideoNoneColor;
                                    break;
                                case FormatType.ELRC:
                                    image = IconTypes.DoubleAlbumIconNoneColor;
                                    break;
                                case FormatType.MP3:
                                    image = IconTypes.AudioNoneColor;
                                    break;
                                // open office writer
                                case FormatType.ODT:
                                    image = IconTypes.WPSNoneColor;
                                    break;
                                // html
                                case FormatType.HTML:
                                    image = IconTypes.HtmlNoneColor;
                                    break;
                                case FormatType.Pdf:
                                    image = IconTypes.PdfNoneColor;
                                    break;
                                // zip
                                case FormatType.Zip:
                                    image = IconTypes.ZipIconNoneColor;
                                    break;
                                // text
                                case FormatType.Text:
                                    image = IconTypes.TextNoneColor;
                                    break;
                                case FormatType.RTF:
                                    image = IconTypes.RtfNoneColor;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            return image;
        }

        /// <summary>
        /// Returns null; the converter only maps source to target.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
