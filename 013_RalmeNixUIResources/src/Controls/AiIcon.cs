using System.Windows;
using System.Windows.Controls;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// A file or resource icon: the picture at ImageUri (a thumbnail) when there is one, shown in
    /// ThumbWidth x ThumbHeight, else the icon of its IconType; ShowMode picks the theme's layout.
    /// </summary>
    public class AiIcon : Control
    {
        public static readonly DependencyProperty IconTypeProperty =
            DependencyProperty.Register("IconType", typeof(IconTypes), typeof(AiIcon), new PropertyMetadata(IconTypes.Default));

        public static readonly DependencyProperty ImageUriProperty =
            DependencyProperty.Register("ImageUri", typeof(string), typeof(AiIcon), new PropertyMetadata(null));

        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.Register("IconWidth", typeof(double), typeof(AiIcon), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.Register("IconHeight", typeof(double), typeof(AiIcon), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty ThumbWidthProperty =
            DependencyProperty.Register("ThumbWidth", typeof(double), typeof(AiIcon), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty ThumbHeightProperty =
            DependencyProperty.Register("ThumbHeight", typeof(double), typeof(AiIcon), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty IconCornerRadiusProperty =
            DependencyProperty.Register("IconCornerRadius", typeof(CornerRadius), typeof(AiIcon), new PropertyMetadata(new CornerRadius(0)));

        public static readonly DependencyProperty ShowModeProperty =
            DependencyProperty.Register("ShowMode", typeof(ShowModes), typeof(AiIcon), new PropertyMetadata(ShowModes.Default));

        public static readonly DependencyProperty IsEncriptProperty =
            DependencyProperty.Register("IsEncript", typeof(bool), typeof(AiIcon), new PropertyMetadata(false));

        static AiIcon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiIcon), new FrameworkPropertyMetadata(typeof(AiIcon)));
        }

        public IconTypes IconType
        {
            get { return (IconTypes)GetValue(IconTypeProperty); }
            set { SetValue(IconTypeProperty, value); }
        }

        public string ImageUri
        {
            get { return (string)GetValue(ImageUriProperty); }
            set { SetValue(ImageUriProperty, value); }
        }

        public double IconWidth
        {
            get { return (double)GetValue(IconWidthProperty); }
            set { SetValue(IconWidthProperty, value); }
        }

        public double IconHeight
        {
            get { return (double)GetValue(IconHeightProperty); }
            set { SetValue(IconHeightProperty, value); }
        }

        public double ThumbWidth
        {
            get { return (double)GetValue(ThumbWidthProperty); }
            set { SetValue(ThumbWidthProperty, value); }
        }

        public double ThumbHeight
        {
            get { return (double)GetValue(ThumbHeightProperty); }
            set { SetValue(ThumbHeightProperty, value); }
        }

        public CornerRadius IconCornerRadius
        {
            get { return (CornerRadius)GetValue(IconCornerRadiusProperty); }
            set { SetValue(IconCornerRadiusProperty, value); }
        }

        public ShowModes ShowMode
        {
            get { return (ShowModes)GetValue(ShowModeProperty); }
            set { SetValue(ShowModeProperty, value); }
        }

        /// <summary>
        /// Marks an encrypted resource; the theme shows a lock over the icon.
        /// </summary>
        public bool IsEncript
        {
            get { return (bool)GetValue(IsEncriptProperty); }
            set { SetValue(IsEncriptProperty, value); }
        }
    }
}
