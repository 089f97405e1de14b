/*
 * Turns a ranking position into display content. Places 1 to 3 become an Image loaded from the
 * UIResources pack, with a separate picture set and size when the add-in environment is Preview.
 * Places above 3 become the number as bold italic text inside a Border. Anything else gives the
 * string "0": null, text that does not parse, or zero or negative numbers. A new element is built
 * on every call, so the result suits a ContentControl's Content rather than a shared value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.CommonUIControl.Converters
{
    public class RankOrderToBackgroundConverter : Control, IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return "0";
            int order;
            // A failed parse leaves order at 0, which falls outside both ranges and reaches the
            // "0" result; for example "abc" and "-2" both give "0".
            int.TryParse(value.ToString(), out order);
            if (order > 0 && order < 4)
            {
                Image img = new Image { Name = "ImgGlobalLanguage_Rank" };
                BitmapImage bitmap = null;
                switch (order)
                {
                    case 1:
                        bitmap = new BitmapImage(new Uri(ContextService.AddInDataCtx.Environment == ResourceEnvironment.Preview ? "/RalmeNix.UIResources;component/Resources/Images/1.png" : "/RalmeNix.UIResources;component/Resources/Images/TeachingRank1.png", UriKind.RelativeOrAbsolute));
                        break;
                    case 2:
                        bitmap = new BitmapImage(new Uri(ContextService.AddInDataCtx.Environment == ResourceEnvironment.Preview ? "/RalmeNix.UIResources;component/Resources/Images/2.png" : "/RalmeNix.UIResources;component/Resources/Images/TeachingRank2.png", UriKind.RelativeOrAbsolute));
                        break;
                    case 3:
                        bitmap = new BitmapImage(new Uri(ContextService.AddInDataCtx.Environment == ResourceEnvironment.Preview ? "/RalmeNix.UIResources;component/Resources/Images/3.png" : "/RalmeNix.UIResources;component/Resources/Images/TeachingRank3.png", UriKind.RelativeOrAbsolute));
                        break;
                }
                // Preview uses a 22 by 30 image and other environments 28 by 38. With Stretch.None
                // below, the bitmap is drawn at its own pixel size, so these values size the
                // element rather than scale the picture.
                img.Width = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Preview ? 22 : 28;
                img.Height = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Preview ? 30 : 38;
                img.SnapsToDevicePixels = true;
                img.Stretch = Stretch.None;
                img.Source = bitmap;

                return img;
            }
            else if (order > 3)
            {
                Border bd = new Border();
                TextBlock tb = new TextBlock { Name = "TbGlobalLanguage_Rank", Text = order.ToString(), HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
                tb.FontSize = 18;
                tb.FontWeight = FontWeights.Bold;
                tb.FontStyle = FontStyles.Italic;
                tb.FontFamily = new FontFamily("\uFEFFMicrosoftYaHei-Bold");
                // ColorConverter parses the hex string, and the null check only guards the cast.
                // If nothing comes back, the TextBlock keeps its default foreground.
                object obj = ColorConverter.ConvertFromString("#7d9ab2");
                if (obj != null)
                    tb.Foreground = new SolidColorBrush((Color)obj);
                bd.Child = tb;
                return bd;
            }
            return "0";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
