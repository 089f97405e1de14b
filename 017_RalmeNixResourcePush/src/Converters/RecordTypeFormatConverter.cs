/*
 * Holds WPF value converters for the resource push lists. Two multi-value converters map a record
 * type code and a file extension to the same set of categories: one returns an icon brush found in
 * resources, and the other returns a localized label. Another builds the "get more" text with a
 * page count, two build a bordered snapshot image from a server path at a fixed size or sized from
 * a bound width, and the last turns a seconds string into a clock-style duration. Every
 * ConvertBack returns null, so none converts back to a source value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using RalmeNix.UIResources;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.GlobalLanguage;
using System.Windows.Data;

namespace RalmeNix.ResourcePush.Converters
{
    /// <summary>
    /// Expects values[0] as the record type code and values[1] as a lowercase file extension
    /// without a dot; fewer than two values give null.
    /// </summary>
    public class RecordTypeFormatImageConverter : System.Windows.Data.IMultiValueConverter
    {
        #region IMultiValueConverter  成员

        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            // A fresh element with no parent is used only for resource lookup, which then falls
            // back to application-level resources.
            var targetElement = new FrameworkElement();
            if (values == null || values.Length < 2)
            {
                return null;
            }
            string type = values[0].ToString();
            string fileType = "";
            if (values.Length > 1 && values[1] != null)
            {
                fileType = values[1].ToString();
            }
            // VideoData is the fallback for any type code not listed and for type "3" with an
            // empty or unlisted extension.
            IconTypes tIconType = IconTypes.VideoData;
            switch (type)
            {
                case "16":
                    tIconType = IconTypes.YuXiYuLanIcon;
                    break;
                case "9":
                    tIconType = IconTypes.TalkTopicIcon;
                    break;
                case "2":
                    tIconType = IconTypes.TestPaperIcon;
                    break;
                case "3":
                    if (string.IsNullOrEmpty(fileType))
                    {
                        break;
                    }
                    // The extension checks are exact, case-sensitive string matches and the lists
                    // do not overlap, so at most one branch sets the icon; "PPTX" matches nothing
                    // and keeps VideoData.
                    if (fileType == "ppt" || fileType == "pptx")
                    {
                        tIconType = IconTypes.DocumentPpt;
                    }
                    if (fileType == "doc" || fileType == "docx")
                    {
                        tIconType = IconTypes.DocumentWord;
                    }
                    if (fileType == "xls" || fileType == "xlsx")
                    {
                        tIconType = IconTypes.DocumentExcel;
                    }
                    if (fileType == "jpg" || fileType == "png" || fileType == "gif" || fileType == "jpeg" || fileType == "bmp")
                    {
                        tIconType = IconTypes.PictureIcon;
                    }
                    if (fileType == "3gp" || fileType == "mp4")
                    {
                        tIconType = IconTypes.VideoIcon;
                    }
                    if (fileType == "mp3" || fileType == "avi" || fileType == "wma" || fileType == "aac")
                    {
                        tIconType = IconTypes.AudioIcon;
                    }
                    if (fileType == "zip" || fileType == "rar")
                    {
                        tIconType = IconTypes.ZipIcon;
                    }
                    if (fileType == "txt")
                    {
                        tIconType = IconTypes.TextIcon;
                    }
                    if (fileType == "gsp")
                    {
                        tIconType = IconTypes.GspIcon;
                    }
                    if (fileType == "pdf")
                    {
                        tIconType = IconTypes.DocumentPdfIcon;
                    }
                    if (fileType == "swf" || fileType == "flv")
                    {
                        tIconType = IconTypes.FlashIcon;
                    }

                    if (fileType == "zhtml")
                    {
                        tIconType = IconTypes.HTML5Icon;
                    }
                    if (fileType == "online")
                    {
                        tIconType = IconTypes.HYmh;
                    }
                    break;
                case "19":
                    tIconType = IconTypes.GameExerciseIcon;
                    break;
                case "20":
                    tIconType = IconTypes.MindMapIcon;
                    break;
                case "8":
                    tIconType = IconTypes.VoteIcon;
                    break;
                case "22":
                    tIconType = IconTypes.HtmlBoardcourseIcon;
                    break;
            }

            // The icon enum is turned into a resource key string, and the found resource is cast
            // to VisualBrush; a missing key yields null.
            return (VisualBrush)targetElement.TryFindResource(EnumUtils.EnumToString(tIconType));
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Mirrors the icon converter's type codes and extension lists but returns display text, so a
    /// new category has to be added to both converters.
    /// </summary>
    public class RecordTypeFormatTextConverter : System.Windows.Data.IMultiValueConverter
    {
        #region IMultiValueConverter  成员

        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2)
            {
                return null;
            }
            string type = values[0].ToString();
            string fileType = "";
            if (values.Length > 1 && values[1] != null)
            {
                fileType = values[1].ToString();
            }
            // Other is the label for unlisted type codes and for type "3" files with an empty or
            // unlisted extension.
            string rtText = LanguageFactory.LanguageKeys.GlobalLanguage_Other;
            switch (type)
            {
                case "16":
                    rtText = LanguageFactory.LanguageKeys.GlobalLanguage_Preview;
                    break;
                case "9":
                    rtText = LanguageFactory.LanguageKeys.GlobalLanguage_TopicDiscussion;
                    break;
                case "2":
                    rtText = LanguageFactory.LanguageKeys.GlobalLanguage_TestPaper;
                    break;
                case "3":
                    if (string.IsNullOrEmpty(fileType))
                    {
                        break;
                    }
                    // Some labels are fixed strings such as "PPT" and "PDF", while the rest come
                    // from language keys or GetStringByKey lookups.
                    if (fileType == "ppt" || fileType == "pptx")
                    {
                        rtText = "PPT";
                    }
                    if (fileType == "doc" || fileType == "docx")
                    {
                        rtText = LanguageFactory.LanguageKeys.GlobalLanguage_WordDoc;
                    }
                    if (fileType == "xls" || fileType == "xlsx")
                    {
                        rtText = "Excel";
                    }
                    if (fileType == "jpg" || fileType == "png" || fileType == "gif" || fileType == "jpeg" || fileType == "bmp")
                    {
                        rtText = LanguageFactory.LanguageKeys.GlobalLanguage_PictureFile;
                    }
                    if (fileType == "3gp" || fileType == "mp4")
                    {
                        rtText = LanguageFactory.GetStringByKey("ResourcePush_Video7");
                    }
                    if (fileType == "mp3" || fileType == "avi" || fileType == "wma" || fileType == "aac")
                    {
                        rtText = LanguageFactory.LanguageKeys.GlobalLanguage_AudioFile;
                    }
                    if (fileType == "zip" || fileType == "rar")
                    {
                        rtText = LanguageFactory.GetStringByKey("ResourcePush_ZipPackage");
                    }
                    if (fileType == "txt")
                    {
                        rtText = LanguageFactory.GetStringByKey("GlobalLanguage_Text");
                    }
                    if (fileType == "gsp")
                    {
                        rtText = LanguageFactory.GetStringByKey("GlobalLanguage_Geometry");
                    }
                    if (fileType == "pdf")
                    {
                        rtText = "PDF";
                    }
                    if (fileType == "swf" || fileType == "flv")
                    {
                        rtText = "Flash";
                    }

                    if (fileType == "zhtml")
                    {
                        rtText = "HTML5";
                    }
                    if (fileType == "online")
                    {
                        rtText = LanguageFactory.GetStringByKey("GlobalLanguage_HyperlinkedResources");
                    }

                    break;
                case "19":
                    rtText = LanguageFactory.LanguageKeys.GlobalLanguage_GameExercise;
                    break;
                case "20":
                    rtText = LanguageFactory.LanguageKeys.GlobalLanguage_MindMap;
                    break;
                case "8":
                    rtText = LanguageFactory.LanguageKeys.GlobalLanguage_Vote;
                    break;
                case "22":
                    rtText = LanguageFactory.LanguageKeys.GlobalLanguage_MicroCourse;
                    break;
            }

            return rtText;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion


    }

    /// <summary>
    /// Builds the "get more" button text from values[0] as the current page, values[1] as the total
    /// item count and values[2] as the page size.
    /// </summary>
    public class AddMoreTextConvert : System.Windows.Data.IMultiValueConverter
    {
        #region IMultiValueConverter  成员

        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 1)
            {
                return LanguageFactory.LanguageKeys.GlobalLanguage_GetMore;
            }

            string curPage = values[0].ToString();
            string totalCount = values[1].ToString();
            int iCurPage = 0;
            int.TryParse(curPage, out iCurPage);
            int pageNum = -1;
            // Without a page size value, the plain text is returned before any page arithmetic.
            if (values.Length <= 2)
            {
                return LanguageFactory.LanguageKeys.GlobalLanguage_GetMore;
            }
            if (values[2] != null)
            {
                int.TryParse(values[2].ToString(), out pageNum);
            }
            int iTotalCount = 0;
            int.TryParse(totalCount, out iTotalCount);
            // An unparsable or zero total, or a page size that is missing, unparsable or not
            // positive, falls back to the plain text; this also keeps the division below away from
            // zero.
            if (iTotalCount == 0 || pageNum <= 0)
            {
                return LanguageFactory.LanguageKeys.GlobalLanguage_GetMore;
            }

            // Total pages is a ceiling division: 45 items with a page size of 20 gives 45 / 20 = 2
            // with remainder 5, so 3 pages.
            int iPageRemainder = iTotalCount % pageNum;
            int totalPage = iTotalCount / pageNum;
            if (iPageRemainder > 0)
            {
                totalPage++;
            }

            // The current page is shown as the raw text of values[0], not its parsed value; page 2
            // of the example gives "2/3" for the format string.
            string pageStr = curPage + "/" + totalPage;
            return string.Format(LanguageFactory.LanguageKeys.GlobalLanguage_GetMoreWithPageIndex, pageStr);
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion


    }

    /// <summary>
    /// SnapShotConverter
    /// </summary>
    public class SnapShotConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Turns a relative path or file id into a server URI and returns a new Border holding the
        /// image, so every conversion creates fresh UI elements; null or empty input gives null.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            var targetElement = new FrameworkElement();
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return null;
            }
            string url = BusinessCommon.ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId((value != null) ? value.ToString() : "");
            System.Windows.Media.Imaging.BitmapImage bimg = new System.Windows.Media.Imaging.BitmapImage();
            bimg.BeginInit();
            // OnLoad reads the whole image during EndInit and caches it, and IgnoreColorProfile
            // skips embedded color profiles when decoding.
            bimg.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            bimg.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreColorProfile;
            bimg.UriSource = new System.Uri(url, System.UriKind.RelativeOrAbsolute);
            bimg.EndInit();

            System.Windows.Controls.Image img = new System.Windows.Controls.Image();
            // The 272 by 192 image is scaled uniformly, keeping its aspect ratio, inside a 280 by
            // 190 border with 3 units of padding.
            img.Width = 272;
            img.Height = 192;
            img.Source = bimg;
            img.Stretch = System.Windows.Media.Stretch.Uniform; //按比例缩放图  
            var borderL = new System.Windows.Controls.Border();
            borderL.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            borderL.BorderThickness = new System.Windows.Thickness(1);
            // The border brush comes from the BorderBlueBrush resource; if that resource is
            // missing or is not a SolidColorBrush, the as cast leaves the border without a brush.
            borderL.BorderBrush = targetElement.TryFindResource("BorderBlueBrush") as SolidColorBrush;
            borderL.Width = 280;
            borderL.Height = 190;
            borderL.Padding = new System.Windows.Thickness(3);

            borderL.Child = img;
            return borderL;
        }


        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// MultiSnapShotConvert
    /// </summary>
    public class MultiSnapShotConvert : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Sizes the snapshot from values[0], a width, and loads the image from values[1], a
        /// relative path or file id; an empty path gives null.
        /// </summary>
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            var targetElement = new FrameworkElement();
            double dWidth = 280;
            // The default is 280 wide and 280 / 1.37 ≈ 204.4 high, a fixed width-to-height ratio
            // of 1.37.
            double dHeight = dWidth / 1.37;
            if (values[0] != null && !string.IsNullOrEmpty(values[0].ToString()))
            {

                // TryParse leaves dWidth at 0 on failure. A width of at least 40 loses 40 and the
                // height is recomputed, so 600 gives 560 by about 408.8. Smaller values, including
                // 0, keep the default height of about 204.4.
                double.TryParse(values[0].ToString(), out dWidth);
                if (dWidth >= 40)
                {
                    dWidth -= 40;
                    dHeight = dWidth / 1.37;
                }
            }

            if (values[1] == null || string.IsNullOrEmpty(values[1].ToString()))
            {
                return null;
            }
            string url = BusinessCommon.ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId((values[1] != null) ? values[1].ToString() : "");
            System.Windows.Media.Imaging.BitmapImage bimg = new System.Windows.Media.Imaging.BitmapImage();
            bimg.BeginInit();
            bimg.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            bimg.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreColorProfile;
            bimg.UriSource = new System.Uri(url, System.UriKind.RelativeOrAbsolute);
            bimg.EndInit();

            System.Windows.Controls.Image img = new System.Windows.Controls.Image();
            img.Width = dWidth;
            img.Height = dHeight;
            img.Source = bimg;
            // Fill stretches the image to the exact box, unlike SnapShotConverter's Uniform; the
            // border has no padding, a fixed RGB(183, 198, 217) color and the same size as the
            // image.
            img.Stretch = System.Windows.Media.Stretch.Fill;
            var borderL = new System.Windows.Controls.Border();
            borderL.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            borderL.BorderThickness = new System.Windows.Thickness(1);
            borderL.BorderBrush = new SolidColorBrush { Color = Color.FromRgb(183, 198, 217) };
            borderL.Width = dWidth;
            borderL.Height = dHeight;
            borderL.Padding = new System.Windows.Thickness(0);

            borderL.Child = img;
            return borderL;
        }


        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class StringToTimeConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Reads a non-negative whole number of seconds from a string and formats it with TimeSpan.
        /// Non-string or empty input gives "00:00", and a negative or unparsable number, including
        /// one too large for int, gives the Answered text.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string && !string.IsNullOrEmpty(value.ToString()))
            {
                int sp;
                if (int.TryParse(value.ToString(), out sp) && sp >= 0)
                {
                    sp = System.Convert.ToInt32(value.ToString());
                    TimeSpan tsp = new TimeSpan(0, 0, sp);
                    string timeStr = tsp.ToString();
                    // TimeSpan.ToString gives hh:mm:ss, so 125 seconds is "00:02:05"; with zero
                    // hours everything up to the first colon is dropped, giving "02:05", while
                    // 3725 seconds stays "01:02:05".
                    if (tsp.Hours == 0)//如果没有小时就不用显示
                    {
                        int hourIndex = tsp.ToString().IndexOf(':');
                        timeStr = tsp.ToString().Substring(hourIndex + 1);
                    }
                    return timeStr;
                }
                else
                {
                    return LanguageFactory.LanguageKeys.GlobalLanguage_Answered;
                }

            }
            return "00:00";
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
