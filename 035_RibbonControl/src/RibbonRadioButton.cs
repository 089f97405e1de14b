/*
 * Declares a radio button subclass that keeps no logic of its own and only adds styleable data: a
 * label, two sets of image URIs in large and small sizes, tooltip header and footer parts, a key
 * tip, two number strings, an image mode and a corner radius. Each value is a dependency property
 * with a plain CLR wrapper, so the default template picked up by the static constructor can bind
 * to them, and styles, triggers and XAML can set them. Nothing in the class reads these values
 * back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RibbonControl
{
    public class RibbonRadioButton : RadioButton
    {
        /// <summary>
        /// Runs once per type, before any instance exists, and overrides the default style key so
        /// WPF looks up the style keyed by RibbonRadioButton in the theme resources instead of
        /// reusing the base RadioButton style.
        /// </summary>
        static RibbonRadioButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonRadioButton), new FrameworkPropertyMetadata(typeof(RibbonRadioButton)));
        }

        /// <summary>
        /// The registered name must match the wrapper's name, "Lable" as spelled here, because XAML
        /// and bindings resolve the property by that string. The default is an empty string, so the
        /// getter returns "" rather than null until a value is set.
        /// </summary>
        public static readonly DependencyProperty LableProperty = DependencyProperty.Register("Lable", typeof(string), typeof(RibbonRadioButton), new PropertyMetadata(""));
        public string Lable
        {
            get { return (string)GetValue(LableProperty); }
            set { SetValue(LableProperty, value); }
        }

        /// <summary>
        /// Image properties are typed Uri and registered with empty metadata, so the default is
        /// null. The getter's cast to Uri never fails, because the property system rejects values
        /// of any other type.
        /// </summary>
        public static readonly DependencyProperty LargeImageProperty = DependencyProperty.Register("LargeImage", typeof(Uri), typeof(RibbonRadioButton), new PropertyMetadata());
        public Uri LargeImage
        {
            get { return (Uri)GetValue(LargeImageProperty); }
            set { SetValue(LargeImageProperty, value);}
        }

        /// <summary>
        /// A second large-image URI, kept separate from LargeImage. It also defaults to null, so a
        /// template that binds it shows nothing until it is set.
        /// </summary>
        public static readonly DependencyProperty LargeImage_MouseOnProperty = DependencyProperty.Register("LargeImage_MouseOn", typeof(Uri), typeof(RibbonRadioButton), new PropertyMetadata());
        public Uri LargeImage_MouseOn
        {
            get { return (Uri)GetValue(LargeImage_MouseOnProperty); }
            set { SetValue(LargeImage_MouseOnProperty, value); }
        }

        /// <summary>
        /// A third large-image URI. Like the other image properties it defaults to null and is only
        /// stored here.
        /// </summary>
        public static readonly DependencyProperty LargeImage_DisableProperty = DependencyProperty.Register("LargeImage_Disable", typeof(Uri), typeof(RibbonRadioButton), new PropertyMetadata());
        public Uri LargeImage_Disable
        {
            get { return (Uri)GetValue(LargeImage_DisableProperty); }
            set { SetValue(LargeImage_DisableProperty, value); }
        }

        /// <summary>
        /// The small-image set mirrors the large one with its own three URIs, all defaulting to
        /// null.
        /// </summary>
        public static readonly DependencyProperty SmallImageProperty = DependencyProperty.Register("SmallImage", typeof(Uri), typeof(RibbonRadioButton), new PropertyMetadata());
        public Uri SmallImage
        {
            get { return (Uri)GetValue(SmallImageProperty); }
            set { SetValue(SmallImageProperty, value); }
        }

        public static readonly DependencyProperty SmallImage_MouseOnProperty = DependencyProperty.Register("SmallImage_MouseOn", typeof(Uri), typeof(RibbonRadioButton), new PropertyMetadata());
        public Uri SmallImage_MouseOn
        {
            get { return (Uri)GetValue(SmallImage_MouseOnProperty); }
            set { SetValue(SmallImage_MouseOnProperty, value); }
        }

        public static readonly DependencyProperty SmallImage_DisableProperty = DependencyProperty.Register("SmallImage_Disable", typeof(Uri), typeof(RibbonRadioButton), new PropertyMetadata());
        public Uri SmallImage_Disable
        {
            get { return (Uri)GetValue(SmallImage_DisableProperty); }
            set { SetValue(SmallImage_DisableProperty, value); }
        }

        /// <summary>
        /// The tooltip text parts default to "" rather than null, so a template binding them to a
        /// TextBlock gets an empty string when they are unset.
        /// </summary>
        public static readonly DependencyProperty ToolTipTitleProperty = DependencyProperty.Register("ToolTipTitle", typeof(string), typeof(RibbonRadioButton), new PropertyMetadata(""));
        public string ToolTipTitle
        {
            get { return (string)GetValue(ToolTipTitleProperty); }
            set { SetValue(ToolTipTitleProperty, value); }
        }

        public static readonly DependencyProperty ToolTipDescriptionProperty = DependencyProperty.Register("ToolTipDescription", typeof(string), typeof(RibbonRadioButton), new PropertyMetadata(""));
        public string ToolTipDescription
        {
            get { return (string)GetValue(ToolTipDescriptionProperty); }
            set { SetValue(ToolTipDescriptionProperty, value); }
        }

        /// <summary>
        /// The tooltip image is a Uri like the button images and defaults to null.
        /// </summary>
        public static readonly DependencyProperty ToolTipImageProperty = DependencyProperty.Register("ToolTipImage", typeof(Uri), typeof(RibbonRadioButton), new PropertyMetadata());
        public Uri ToolTipImage
        {
            get { return (Uri)GetValue(ToolTipImageProperty); }
            set { SetValue(ToolTipImageProperty, value); }
        }

        /// <summary>
        /// The footer title, description and image follow the same pattern as the tooltip header:
        /// two strings defaulting to "" and one Uri defaulting to null.
        /// </summary>
        public static readonly DependencyProperty ToolTipFooterTitleProperty = DependencyProperty.Register("ToolTipFooterTitle", typeof(string), typeof(RibbonRadioButton), new PropertyMetadata(""));
        public string ToolTipFooterTitle
        {
            get { return (string)GetValue(ToolTipFooterTitleProperty); }
            set { SetValue(ToolTipFooterTitleProperty, value); }
        }

        public static readonly DependencyProperty ToolTipFooterDescriptionProperty = DependencyProperty.Register("ToolTipFooterDescription", typeof(string), typeof(RibbonRadioButton), new PropertyMetadata(""));
        public string ToolTipFooterDescription
        {
            get { return (string)GetValue(ToolTipFooterDescriptionProperty); }
            set { SetValue(ToolTipFooterDescriptionProperty, value); }
        }

        public static readonly DependencyProperty ToolTipFooterImageProperty = DependencyProperty.Register("ToolTipFooterImage", typeof(Uri), typeof(RibbonRadioButton), new PropertyMetadata());
        public Uri ToolTipFooterImage
        {
            get { return (Uri)GetValue(ToolTipFooterImageProperty); }
            set { SetValue(ToolTipFooterImageProperty, value); }
        }

        /// <summary>
        /// Stored as plain text with default ""; this class does not check the gesture or key
        /// string.
        /// </summary>
        public static readonly DependencyProperty KeyTipProperty = DependencyProperty.Register("KeyTip", typeof(string), typeof(RibbonRadioButton), new PropertyMetadata(""));
        public string KeyTip
        {
            get { return (string)GetValue(KeyTipProperty); }
            set { SetValue(KeyTipProperty, value); }
        }

        /// <summary>
        /// Kept as a string, not an int, so any text can be set. RibbonTabItem parses its own
        /// ShowNumber with int.TryParse, but this class never parses or checks the value.
        /// </summary>
        public static readonly DependencyProperty ShowNumberProperty = DependencyProperty.Register("ShowNumber", typeof(string), typeof(RibbonRadioButton), new PropertyMetadata(""));
        public string ShowNumber
        {
            get { return (string)GetValue(ShowNumberProperty); }
            set { SetValue(ShowNumberProperty, value); }
        }

        /// <summary>
        /// Also a string with default "". This class does no ordering based on it.
        /// </summary>
        public static readonly DependencyProperty OrderNumberProperty = DependencyProperty.Register("OrderNumber", typeof(string), typeof(RibbonRadioButton), new PropertyMetadata(""));
        public string OrderNumber
        {
            get { return (string)GetValue(OrderNumberProperty); }
            set { SetValue(OrderNumberProperty, value); }
        }

        /// <summary>
        /// Defaults to ImageMode.Large. The value is only stored here; any choice between the large
        /// and small image sets is up to the template.
        /// </summary>
        public static readonly DependencyProperty ImageModeProperty = DependencyProperty.Register("ImageMode", typeof(ImageMode), typeof(RibbonRadioButton), new PropertyMetadata(ImageMode.Large));
        public ImageMode ImageMode
        {
            get { return (ImageMode)GetValue(ImageModeProperty); }
            set { SetValue(ImageModeProperty, value); }
        }

        /// <summary>
        /// Defaults to a uniform radius of 0, which gives square corners in any template that binds
        /// this value to a Border.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(RibbonRadioButton), new PropertyMetadata(new CornerRadius(0)));
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
    }
}
