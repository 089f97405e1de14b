/*
 * Builds the preview tile for one student's task result: a bordered grid holding either a status
 * icon with a caption or the student's submitted content. A result that already carries a
 * SnapshotUi element is returned as is; otherwise a fresh element tree is built on every call.
 * Brushes, the info geometry and font sizes come from resources looked up through a throwaway
 * FrameworkElement, and the screencast environment enlarges the icon and text. The status string
 * picks the caption and colour. Status "3" swaps the caption for an image, a file-type icon or the
 * answer text.
 */
using AddinService.Enum.ResourcePlayer;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.Converts.UriConveter;
using RalmeNix.GlobalLanguage;
using RalmeNix.ResourcePush.Service;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalmeNix.ResourcePush.Converters
{
    /// <summary>
    /// 音频数据同屏图片转换器
    /// </summary>
    public class PLSnapShotConverter : IValueConverter
    {
        /// <summary>
        /// The value is expected to be a TaskResultModel. Anything else is treated like a null
        /// model and gets the default no-answer tile.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            AddinService.Model.Ratio.TaskResultModel model = value as AddinService.Model.Ratio.TaskResultModel;
            // This element is never placed in the visual tree; it exists only so TryFindResource
            // can be called, and a detached element's lookup falls back to application-level
            // resources. A missing resource leaves the brush or geometry null.
            FrameworkElement fSender = new FrameworkElement();
            // A prebuilt snapshot wins, so none of the status styling below applies to it.
            if (model != null && model.SnapshotUi != null)
            {
                return model.SnapshotUi;
            }
            Border border = new Border()
            {
                BorderThickness = new Thickness(2),
                BorderBrush = fSender.TryFindResource("NotAnswerBrush") as SolidColorBrush,
                Background = fSender.TryFindResource("BackGrayBrush") as SolidColorBrush
            };
            Grid grid = new Grid();
            border.Child = grid;
            StackPanel panel = new StackPanel()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };
            grid.Children.Add(panel);
            // 默认情况下，显示未作答
            Path path = new Path()
            {
                Data = (fSender.TryFindResource("IconInfo") as Geometry),
                Width = 22,
                Height = 22,
                Stretch = Stretch.Uniform,
                Fill = fSender.TryFindResource("NotAnswerBrush") as SolidColorBrush
            };
            // The caption starts with the no-answer text and colour, so a null model or an unknown
            // status keeps this look.
            AiTextBlock txt = new AiTextBlock()
            {
                Foreground = fSender.TryFindResource("NotAnswerBrush") as SolidColorBrush,
                Text = LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer,
                Margin = new Thickness(0, 6, 0, 0)
            };
            // 看板默认没有加载的时候ContestService.AddInDataCtx.Environment 不等于 ResourceEnvironment.SCREENCAST
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.SCREENCAST)
            {
                // If FontSizeTitle is missing or is not a double, the size becomes
                // default(double), that is 0. The icon doubles from 22 to 44 pixels.
                txt.FontSize = fSender.TryFindResource("FontSizeTitle") is double ? (double)fSender.TryFindResource("FontSizeTitle") : default(double);
                path.Width = 44;
                path.Height = 44;
            }
            // The icon sits above the caption in the vertical stack. Status "3" removes both and
            // may add them back in the same order.
            panel.Children.Add(path);
            panel.Children.Add(txt);
            // This is checked only after the default tree is complete, so a null model still gets
            // a full no-answer tile.
            if (model == null)
            {
                return border;
            }
            string status = model.status;
            // Status codes "0" to "3" mean not participating, not received, no answer and
            // answered. Any other value, including null, hits default and keeps the initial
            // no-answer tile.
            switch (status)
            {
                //  1、0：未参与  （显示文字：未参与，未题头边框、文字颜色为#E97E69）
                case "0":
                    {
                        txt.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NotParticipating;
                        border.BorderBrush = fSender.TryFindResource("NotJoinBrush") as SolidColorBrush;
                        // The border brush is set first and chained into the icon fill and caption
                        // foreground, so all three share one colour. The next two cases follow the
                        // same pattern.
                        txt.Foreground = (path.Fill = border.BorderBrush);
                    }
                    break;
                //  2、1：未接收 （显示文字：未收到，未题头边框、文字颜色为#E97E69）
                case "1":
                    {
                        txt.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NotReceived;
                        border.BorderBrush = fSender.TryFindResource("NotReceiveBrush") as SolidColorBrush;
                        txt.Foreground = (path.Fill = border.BorderBrush);
                    }
                    break;
                //  3、2：未作答（显示文字：未作答，未题头边框、文字颜色为#E97E69）
                case "2":
                    {
                        txt.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer;
                        border.BorderBrush = fSender.TryFindResource("NotAnswerBrush") as SolidColorBrush;
                        txt.Foreground = (path.Fill = border.BorderBrush);
                    }
                    break;
                // 4、3：已作答（显示答案，题头边框绿色、文字深蓝色）
                case "3":
                    {
                        // Answered tiles get a thinner 1-pixel border. Unlike the other cases, the
                        // border brush stays the NotAnswerBrush set at construction.
                        border.BorderThickness = new Thickness(1);
                        panel.Children.Remove(path);
                        panel.Children.Remove(txt);
                        // 如果是图片就显示图片的同屏截图
                        if (!string.IsNullOrEmpty(model.SnapShotUrl))
                        {
                            // Only image files get a picture. Other non-empty snapshot URLs show
                            // an icon chosen from the file format.
                            if (FileUtils.IsImage(model.SnapShotUrl))
                            {
                                // The stored value can be a relative path or a file id; the
                                // service turns it into a server URL before it is given to the
                                // image.
                                string url = ServerUriService.GetServerUriByRelativePathOrFileId(model.SnapShotUrl);
                                AiImage img = new AiImage()
                                {
                                    Stretch = Stretch.Fill
                                };
                                img.SetValue(AiImage.SourceProperty, url);
                                // Width and height follow the grid's actual size one way, so with
                                // Stretch.Fill the picture fills the tile as the tile resizes.
                                Binding widthBind = new Binding("ActualWidth")
                                {
                                    Mode = BindingMode.OneWay,
                                    Source = grid
                                };
                                img.SetBinding(AiImage.WidthProperty, widthBind);
                                Binding heightBind = new Binding("ActualHeight")
                                {
                                    Mode = BindingMode.OneWay,
                                    Source = grid
                                };
                                img.SetBinding(AiImage.HeightProperty, heightBind);
                                panel.Children.Add(img);
                            }
                            else
                            {
                                AiIcon icon = new AiIcon()
                                {
                                    ShowMode = (ContextService.AddInDataCtx.Environment == ResourceEnvironment.SCREENCAST ? RalmeNix.UIResources.Enums.ShowModes.LargeNoneMoveHighlight
                                       : RalmeNix.UIResources.Enums.ShowModes.MiddleNoneMove),
                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                                    VerticalAlignment = System.Windows.VerticalAlignment.Center
                                };

                                // This binding has no Source, so SnapShotUrl is read from the
                                // icon's inherited DataContext once the tile is in the tree, not
                                // directly from the model variable.
                                var iconBind = new Binding()
                                {
                                    Path = new PropertyPath("SnapShotUrl"),
                                    Converter = new GetIconByFormatConverter()
                                };

                                BindingOperations.SetBinding(icon, AiIcon.IconTypeProperty, iconBind);
                                panel.Children.Add(icon);
                            }

                        }
                        else
                        {
                            // 如果是文本题显示文本题的内容
                            if (!string.IsNullOrEmpty(model.ResultContent))
                            {
                                // A text answer reuses the caption block, shrunk to size 8 with no
                                // margin.
                                txt.Text = model.ResultContent;
                                txt.FontSize = 8;
                                txt.Margin = new Thickness(0);
                                panel.Children.Add(txt);           
                            }
                            // 其他情况显示已作答
                            else
                            {
                                // With neither a snapshot nor text, the removed icon and caption
                                // return with the answered label, still in the no-answer brush.
                                txt.Text = LanguageFactory.LanguageKeys.GlobalLanguage_Answered;
                                panel.Children.Add(path);
                                panel.Children.Add(txt);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            return border;
        }

        /// <summary>
        /// Returns null; the tile cannot be converted back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

    }

}
