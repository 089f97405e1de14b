using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// The library's button: a Button with text, a path icon, an icon key, a checked state for
    /// select-like buttons and a busy animation flag, all shown through its theme template.
    /// </summary>
    public class AiButton : Button
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(AiButton), new PropertyMetadata(""));

        public static readonly DependencyProperty PathDataProperty =
            DependencyProperty.Register("PathData", typeof(Geometry), typeof(AiButton), new PropertyMetadata(null));

        public static readonly DependencyProperty PathColorProperty =
            DependencyProperty.Register("PathColor", typeof(Brush), typeof(AiButton), new PropertyMetadata(null));

        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.Register("IconWidth", typeof(double), typeof(AiButton), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.Register("IconHeight", typeof(double), typeof(AiButton), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty IconMarginProperty =
            DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(AiButton), new PropertyMetadata(new Thickness(0)));

        public static readonly DependencyProperty ContentMarginProperty =
            DependencyProperty.Register("ContentMargin", typeof(Thickness), typeof(AiButton), new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Key of the icon resource (a Geometry) the button shows when PathData is not set.
        /// </summary>
        public static readonly DependencyProperty ContentTypeProperty =
            DependencyProperty.Register("ContentType", typeof(string), typeof(AiButton), new PropertyMetadata(null, OnContentTypeChanged));

        /// <summary>
        /// Name of the look (for example "Plain") a theme style can trigger on.
        /// </summary>
        public static readonly DependencyProperty ButtonTypeProperty =
            DependencyProperty.Register("ButtonType", typeof(string), typeof(AiButton), new PropertyMetadata(null));

        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(AiButton),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ShowAnimationProperty =
            DependencyProperty.Register("ShowAnimation", typeof(bool), typeof(AiButton), new PropertyMetadata(false));

        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(AiButton), new PropertyMetadata(null));

        static AiButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiButton), new FrameworkPropertyMetadata(typeof(AiButton)));
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Geometry PathData
        {
            get { return (Geometry)GetValue(PathDataProperty); }
            set { SetValue(PathDataProperty, value); }
        }

        public Brush PathColor
        {
            get { return (Brush)GetValue(PathColorProperty); }
            set { SetValue(PathColorProperty, value); }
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

        public Thickness IconMargin
        {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set { SetValue(IconMarginProperty, value); }
        }

        public Thickness ContentMargin
        {
            get { return (Thickness)GetValue(ContentMarginProperty); }
            set { SetValue(ContentMarginProperty, value); }
        }

        public string ContentType
        {
            get { return (string)GetValue(ContentTypeProperty); }
            set { SetValue(ContentTypeProperty, value); }
        }

        public string ButtonType
        {
            get { return (string)GetValue(ButtonTypeProperty); }
            set { SetValue(ButtonTypeProperty, value); }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public bool ShowAnimation
        {
            get { return (bool)GetValue(ShowAnimationProperty); }
            set { SetValue(ShowAnimationProperty, value); }
        }

        /// <summary>A picture shown before the content (028's play button switches it).</summary>
        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        /// An icon key fills PathData from the resources in reach, unless PathData was set itself.
        /// </summary>
        private static void OnContentTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (AiButton)d;
            var key = e.NewValue as string;
            if (string.IsNullOrEmpty(key) || button.ReadLocalValue(PathDataProperty) != DependencyProperty.UnsetValue)
            {
                return;
            }
            button.SetResourceReference(PathDataProperty, key);
        }
    }
}
