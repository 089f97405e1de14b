/*
 * Builds, for a binding, a Border that shows one ContentAnswerInfo. A submitted answer with text
 * is laid out by ViewModelHelp.SetAnswer, and anything else becomes a centered info icon over a
 * "no answer" label inside an outlined, tinted border. Brushes and geometry come from resource
 * lookup on a detached FrameworkElement. A null or non-ContentAnswerInfo value yields an empty
 * Border, and converting back yields null.
 */
using RalmeNix.JsonModel.PushResource.getContentTaskAnswer;
using RalmeNix.Resource.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using RalmeNix.GlobalLanguage;
namespace RalmeNix.Resource.Converters
{
    /// <summary>
    /// ContentAnswerInfoConvert
    /// </summary>
    public class ContentAnswerInfoConvert : IValueConverter
    {
        /// <summary>
        /// 学生答案转换
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A new Border is created on each call and returned on every path, so this method
            // never hands the binding target null.
            var contain = new Border();
            if (value == null) return contain;

            // The element has no parent, so TryFindResource on it falls back to application and
            // theme resources. A missing key leaves that property null instead of throwing.
            var dic = new FrameworkElement();

            if (value is ContentAnswerInfo)
            {
                ContentAnswerInfo answer = value as ContentAnswerInfo;

                Grid grid = new Grid();
                contain.Child = grid;
                var stackPanel = new StackPanel
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
                // The StackPanel is centered inside the Grid, so both the answer content and the
                // no-answer icon and label sit in the middle of the Border.
                grid.Children.Add(stackPanel);
                // Both conditions are needed. Status "1" with an empty userAnswer still takes the
                // no-answer branch, as does any other status.
                if (answer.submitStatus == "1" && !string.IsNullOrEmpty(answer.userAnswer))
                {
                    // The panel is passed by ref, so SetAnswer can replace it. The Border and the
                    // two sizes are passed as given.
                    ViewModelHelp.SetAnswer(contain, answer, ref stackPanel, 72, 98);
                }
                else
                {
                    var icon = new Path
                    {
                        Data = dic.TryFindResource("IconInfo") as Geometry,
                        Width = 36,
                        Height = 36,
                        Stretch = Stretch.Uniform,
                        Fill = dic.TryFindResource("IconBdBrush") as SolidColorBrush
                    };
                    stackPanel.Children.Add(icon);
                    AiTextBlock text = new AiTextBlock
                    {
                        Foreground = dic.TryFindResource("TextTipBrush") as SolidColorBrush,
                        Text = LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer,
                        Margin = new Thickness(0, 6, 0, 0)
                    };
                    text.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer;
                    stackPanel.Children.Add(text);

                    // The not-answered look is set on the outer Border, so it frames the whole
                    // grid rather than only the icon and label.
                    contain.BorderBrush = dic.TryFindResource("NotAnswerBrush") as SolidColorBrush;
                    contain.BorderThickness = new Thickness(1);
                    contain.Background = dic.FindResource("BackLightBlueBrush") as SolidColorBrush;
                }
            }

            return contain;
        }

        /// <summary>
        /// 反转
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: edits on the target are not turned back into an answer.
            return null;
        }
    }
}
