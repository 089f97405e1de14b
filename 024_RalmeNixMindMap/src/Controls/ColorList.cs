using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MelroRex.LaunchUtils;
using RalmeNix.MindMap.Enums;

namespace RalmeNix.MindMap.Controls
{
    /// <summary>
    /// The colour palette of the style panels: one swatch per MindMapColors value (its description is
    /// the colour; ColorNone has none and shows as an empty swatch). A click sets SelectedColor.
    /// </summary>
    public class ColorList : WrapPanel
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(MindMapColors), typeof(ColorList),
                new FrameworkPropertyMetadata(MindMapColors.ColorNone, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public MindMapColors SelectedColor
        {
            get { return (MindMapColors)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public ColorList()
        {
            foreach (MindMapColors color in Enum.GetValues(typeof(MindMapColors)))
            {
                string text = EnumUtils.EnumToString(color);
                var swatch = new Button
                {
                    Width = 20,
                    Height = 20,
                    Margin = new Thickness(2),
                    Tag = color,
                    ToolTip = text,
                    Background = string.IsNullOrEmpty(text) ? Brushes.Transparent : (Brush)new BrushConverter().ConvertFromString(text)
                };
                swatch.Click += (sender, args) => SelectedColor = (MindMapColors)((Button)sender).Tag;
                Children.Add(swatch);
            }
        }
    }
}
