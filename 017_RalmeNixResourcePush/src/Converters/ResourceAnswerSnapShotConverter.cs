/*
 * Builds the answer tile for one student's resource report, taking the MessageReport from the
 * first bound value. It first builds a default no-answer tile, then applies an ordered chain of
 * checks (participation, receipt, submission, empty answer), and the first match sets the caption
 * and colour. A report that passes every check shows its answer instead. An integer answer
 * replaces the tile content with bound text, an image answer shows the picture, and any other
 * answer shows a file-format icon. Resources come from a detached FrameworkElement, and screencast
 * mode enlarges the icon and text.
 */
using AddinService.Enum.ResourcePlayer;
using RalmeNix.CommonUIControl.Converts.UriConveter;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PushResource.GetContentPutAnswer;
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
    /// 根据回答内容值判断资源答案状态
    /// </summary>
    public class ResourceAnswerSnapShotConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            FrameworkElement fSender = new FrameworkElement();
            // Only the first value is read. A value that is not a MessageReport gives the default
            // tile.
            MessageReport model = values[0] as MessageReport;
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
                Width = 36,
                Height = 36,
                Stretch = Stretch.Uniform,
                Fill = fSender.TryFindResource("NotAnswerBrush") as SolidColorBrush
            };
            AiTextBlock txt = new AiTextBlock()
            {
                Foreground = fSender.TryFindResource("NotAnswerBrush") as SolidColorBrush,
                Text = LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer,
                Margin = new Thickness(0, 6, 0, 0)
            };
            // 看板默认没有加载的时候ContestService.AddInDataCtx.Environment 不等于 ResourceEnvironment.SCREENCAST
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.SCREENCAST)
            {
                // This uses FontSizeTSubTitle; a missing or non-double resource gives 0. The
                // 36-pixel icon grows to 44.
                txt.FontSize = fSender.TryFindResource("FontSizeTSubTitle") is double ? (double)fSender.TryFindResource("FontSizeTSubTitle") : default(double);
                path.Width = 44;
                path.Height = 44;
            }
            panel.Children.Add(path);
            panel.Children.Add(txt);
            // This is checked after the default tree is built, so a missing report still shows a
            // complete no-answer tile.
            if (model == null)
            {
                return border;
            }

            //1、0：未参与（文字提示为“未参与答题”、边框#E97E69、一个灰色图标、文字颜色灰色）
            if (!string.IsNullOrEmpty(model.isParticipate) && model.isParticipate.Equals("0"))
            {
                // Participation is checked first, so a report with isParticipate "0" is labelled
                // not participating whatever its status or answer.
                txt.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NotParticipating;
                border.BorderBrush = fSender.TryFindResource("NotJoinBrush") as SolidColorBrush;
                txt.Foreground = (path.Fill = border.BorderBrush);
            }
            //2、未接收  （显示x/xx未接收时也不显示答案，显示未接收，未题头边框、文字颜色为#E97E69）
            else if (model.Status == null || (!string.IsNullOrEmpty(model.Status) && model.Status.Equals("0")))
            {
                // Reached when Status is null or "0". An empty-string Status is neither, so it
                // passes on to the submission check.
                txt.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NotReceived;
                border.BorderBrush = fSender.TryFindResource("NotReceiveBrush") as SolidColorBrush;
                txt.Foreground = (path.Fill = border.BorderBrush);
            }
            //3、答题-未作答（文字提示为“该题答案不存在提交状态”，文字颜色为#E97E69，题头边框正常，问题卡片不能点击）
            else if (model.SubmitStatus == null || (!string.IsNullOrEmpty(model.SubmitStatus) && model.SubmitStatus.Equals("0")))
            {
                // SubmitStatus follows the same rule: null or "0" means no answer, while an empty
                // string falls through to the answer checks.
                txt.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer;
                border.BorderBrush = fSender.TryFindResource("NotAnswerBrush") as SolidColorBrush;
                txt.Foreground = (path.Fill = border.BorderBrush);
            }
            // 已参与但是答案为空
            else if (string.IsNullOrEmpty(model.UserAnswer))
            {
                // A submitted report with an empty UserAnswer reuses the not-participating caption
                // and brush.
                txt.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NotParticipating;
                border.BorderBrush = fSender.TryFindResource("NotJoinBrush") as SolidColorBrush;
                txt.Foreground = (path.Fill = border.BorderBrush);
            }
            //4、答题：已提交-有答案（显示答案）（规则：题头边框绿色、文字深蓝色
            //  4.a、图片类型：缩略图作为这一张卡片的背景）
            else
            {
                //隐藏提示消息
                panel.Children.Remove(path);
                // The icon and caption are dropped so the panel holds only the answer element
                // added below.
                panel.Children.Remove(txt);
                //设置为已提交边框颜色
                border.BorderBrush = fSender.TryFindResource("AnsweredBrush") as SolidColorBrush;
                // 如果是选项题，显示选项
                string userAnswer = model.userAnswer;
                int option;
                // A numeric answer is treated as an option. "2" parses to 2 and is shown bold,
                // while "-1" is shown in normal weight.
                if (int.TryParse(userAnswer, out option))
                {
                    // Replacing the border's child detaches the grid, so for integer answers only
                    // optionText is visible. The panel still receives an element below but is no
                    // longer part of the tile.
                    border.Child = null;
                    AiTextBlock optionText = new AiTextBlock()
                    {
                        VerticalAlignment = System.Windows.VerticalAlignment.Center,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        Foreground = fSender.TryFindResource("AnsweredBrush") as SolidColorBrush,
                        FontWeight = option < 0 ? FontWeights.Normal : FontWeights.Bold,
                        FontSize = 14,
                    };
                    // 小窗
                    if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.SCREENCAST)
                    {
                        // In screencast mode the size comes from FontSizeTSubTitle and falls back
                        // to 18, instead of the 14 set above, when the resource is missing.
                        optionText.FontSize = fSender.TryFindResource("FontSizeTSubTitle") is double ? (double)fSender.TryFindResource("FontSizeTSubTitle") : 18;
                    }
                    // The text is bound to userAnswer on the inherited DataContext and passed
                    // through StringToTimeConverter; it is not set from the parsed number.
                    Binding optionBind = new Binding()
                    {
                        Path = new PropertyPath("userAnswer"),
                        Converter = new StringToTimeConverter()
                    };
                    BindingOperations.SetBinding(optionText, TextBlock.TextProperty, optionBind);
                    border.Child = optionText;
                }

                // 如果是图片类型就显示作为这一张卡片的背景
                if (FileUtils.IsImage(userAnswer))
                {
                    Image matImg = new Image()
                    {
                        Stretch = Stretch.Uniform
                    };
                    // The bound userAnswer passes through UrlRelatiToAbsConverter before it
                    // becomes the image source. It is read from the inherited DataContext, not
                    // from the model variable.
                    Binding imgBind = new Binding()
                    {
                        Path = new PropertyPath("userAnswer"),
                        Converter = new UrlRelatiToAbsConverter()
                    };
                    BindingOperations.SetBinding(matImg, Image.SourceProperty, imgBind);
                    panel.Children.Add(matImg);

                }
                else
                {
                    // Screencast mode uses the large highlighted icon mode; otherwise the middle
                    // mode is used.
                    AiIcon icon = new AiIcon()
                    {
                        ShowMode = (ContextService.AddInDataCtx.Environment == ResourceEnvironment.SCREENCAST ? RalmeNix.UIResources.Enums.ShowModes.LargeNoneMoveHighlight
                          : RalmeNix.UIResources.Enums.ShowModes.MiddleNoneMove),
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        VerticalAlignment = System.Windows.VerticalAlignment.Center
                    };

                    // The icon type is bound rather than set once, so it is recomputed from
                    // userAnswer through GetIconByFormatConverter when the bound data changes.
                    Binding iconBind = new Binding()
                    {
                        Path = new PropertyPath("userAnswer"),
                        Converter = new GetIconByFormatConverter()
                    };

                    BindingOperations.SetBinding(icon, AiIcon.IconTypeProperty, iconBind);
                    panel.Children.Add(icon);
                }
            }

            return border;
        }

        /// <summary>
        /// Returns null; nothing is written back to the report.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
