/*
 * Defines the shared base for the ribbon buttons. It is a Button that carries dependency
 * properties for a label, image URIs, a vector path, tooltip parts, a key tip, a number text, an
 * image mode, a corner radius and two flags. It also wires one optional template part. When the
 * template is applied it looks up a part named btnVisibility and, if one is found, makes clicking
 * it collapse the whole control. Nothing in this class reads the stored property values; they are
 * only kept for whatever binds to them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RibbonControl
{
    /// <summary>
    /// Declares the expected part to tools and template authors; the lookup itself happens in
    /// OnApplyTemplate, using the same constant name.
    /// </summary>
    [TemplatePart(Name = VisibilityButtonName, Type = typeof(Button))]
    public class RibbonButtonBase : Button
    {
        private const string VisibilityButtonName = "btnVisibility";

        /// <summary>
        /// Holds the part found at the last template application, or a detached Button created in
        /// its place when the template has no such part.
        /// </summary>
        private Button _visibilityButton;

        #region Dependency properties
        /// <summary>
        /// Every property is registered with RibbonButtonBase as its owner, so subclasses inherit
        /// them unchanged; the string properties default to an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty LableProperty = DependencyProperty.Register("Lable", typeof(string), typeof(RibbonButtonBase), new PropertyMetadata(""));
        /// <summary>
        /// The image properties hold URIs, not loaded images, and default to null; normal,
        /// mouse-over and disabled variants exist for both the large and the small size.
        /// </summary>
        public static readonly DependencyProperty LargeImageProperty = DependencyProperty.Register("LargeImage", typeof(Uri), typeof(RibbonButtonBase), new PropertyMetadata(null));
        public static readonly DependencyProperty LargeImage_MouseOnProperty = DependencyProperty.Register("LargeImage_MouseOn", typeof(Uri), typeof(RibbonButtonBase), new PropertyMetadata(null));
        public static readonly DependencyProperty LargeImage_DisableProperty = DependencyProperty.Register("LargeImage_Disable", typeof(Uri), typeof(RibbonButtonBase), new PropertyMetadata(null));
        public static readonly DependencyProperty SmallImageProperty = DependencyProperty.Register("SmallImage", typeof(Uri), typeof(RibbonButtonBase), new PropertyMetadata(null));
        public static readonly DependencyProperty SmallImage_MouseOnProperty = DependencyProperty.Register("SmallImage_MouseOn", typeof(Uri), typeof(RibbonButtonBase), new PropertyMetadata(null));
        /// <summary>
        /// PathData is the only property that holds a drawing object rather than a URI or text, and
        /// it defaults to null.
        /// </summary>
        public static readonly DependencyProperty PathDataProperty = DependencyProperty.Register("PathData", typeof(Geometry), typeof(RibbonButtonBase), new PropertyMetadata(null));
        public static readonly DependencyProperty SmallImage_DisableProperty = DependencyProperty.Register("SmallImage_Disable", typeof(Uri), typeof(RibbonButtonBase), new PropertyMetadata(null));
        /// <summary>
        /// Tooltip content is split into a title, a description and an image, plus a second title,
        /// description and image for the footer, each stored separately.
        /// </summary>
        public static readonly DependencyProperty ToolTipTitleProperty = DependencyProperty.Register("ToolTipTitle", typeof(string), typeof(RibbonButtonBase), new PropertyMetadata(""));
        public static readonly DependencyProperty ToolTipDescriptionProperty = DependencyProperty.Register("ToolTipDescription", typeof(string), typeof(RibbonButtonBase), new PropertyMetadata(""));
        public static readonly DependencyProperty ToolTipImageProperty = DependencyProperty.Register("ToolTipImage", typeof(Uri), typeof(RibbonButtonBase), new PropertyMetadata(null));
        public static readonly DependencyProperty ToolTipFooterTitleProperty = DependencyProperty.Register("ToolTipFooterTitle", typeof(string), typeof(RibbonButtonBase), new PropertyMetadata(""));
        public static readonly DependencyProperty ToolTipFooterDescriptionProperty = DependencyProperty.Register("ToolTipFooterDescription", typeof(string), typeof(RibbonButtonBase), new PropertyMetadata(""));
        public static readonly DependencyProperty ToolTipFooterImageProperty = DependencyProperty.Register("ToolTipFooterImage", typeof(Uri), typeof(RibbonButtonBase), new PropertyMetadata(null));
        public static readonly DependencyProperty KeyTipProperty = DependencyProperty.Register("KeyTip", typeof(string), typeof(RibbonButtonBase), new PropertyMetadata(""));
        /// <summary>
        /// ShowNumber is stored as a string, not as a number, so any text can be set.
        /// </summary>
        public static readonly DependencyProperty ShowNumberProperty = DependencyProperty.Register("ShowNumber", typeof(string), typeof(RibbonButtonBase), new PropertyMetadata(""));
        /// <summary>
        /// ImageMode defaults to Large, which selects no code path in this class; the value is only
        /// stored.
        /// </summary>
        public static readonly DependencyProperty ImageModeProperty = DependencyProperty.Register("ImageMode", typeof(ImageMode), typeof(RibbonButtonBase), new PropertyMetadata(ImageMode.Large));
        /// <summary>
        /// Defaults to a zero radius on all four corners.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(RibbonButtonBase), new PropertyMetadata(new CornerRadius(0)));
        /// <summary>
        /// CanSetting and OnSetting are independent booleans, both false by default; nothing here
        /// links them or changes them.
        /// </summary>
        public static readonly DependencyProperty CanSettingProperty = DependencyProperty.Register("CanSetting", typeof(bool), typeof(RibbonButtonBase), new PropertyMetadata(false));
        public static readonly DependencyProperty OnSettingProperty = DependencyProperty.Register("OnSetting", typeof(bool), typeof(RibbonButtonBase), new PropertyMetadata(false));

        #region properties
        /// <summary>
        /// The CLR wrappers only forward to GetValue and SetValue. XAML and bindings set the
        /// dependency properties directly, so any logic added to a setter would be skipped.
        /// </summary>
        public string Lable
        {
            get { return (string)GetValue(LableProperty); }
            set { SetValue(LableProperty, value); }
        }
        public Uri LargeImage
        {
            get { return (Uri)GetValue(LargeImageProperty); }
            set { SetValue(LargeImageProperty, value); }
        }
        public Uri LargeImage_MouseOn
        {
            get { return (Uri)GetValue(LargeImage_MouseOnProperty); }
            set { SetValue(LargeImage_MouseOnProperty, value); }
        }
        public Uri LargeImage_Disable
        {
            get { return (Uri)GetValue(LargeImage_DisableProperty); }
            set { SetValue(LargeImage_DisableProperty, value); }
        }
        public Uri SmallImage
        {
            get { return (Uri)GetValue(SmallImageProperty); }
            set { SetValue(SmallImageProperty, value); }
        }
        public Uri SmallImage_MouseOn
        {
            get { return (Uri)GetValue(SmallImage_MouseOnProperty); }
            set { SetValue(SmallImage_MouseOnProperty, value); }
        }
        public Geometry PathData
        {
            get { return (Geometry)GetValue(PathDataProperty); }
            set { SetValue(PathDataProperty, value); }
        }
        public Uri SmallImage_Disable
        {
            get { return (Uri)GetValue(SmallImage_DisableProperty); }
            set { SetValue(SmallImage_DisableProperty, value); }
        }
        public string ToolTipTitle
        {
            get { return (string)GetValue(ToolTipTitleProperty); }
            set { SetValue(ToolTipTitleProperty, value); }
        }
        public string ToolTipDescription
        {
            get { return (string)GetValue(ToolTipDescriptionProperty); }
            set { SetValue(ToolTipDescriptionProperty, value); }
        }
        public Uri ToolTipImage
        {
            get { return (Uri)GetValue(ToolTipImageProperty); }
            set { SetValue(ToolTipImageProperty, value); }
        }
        public string ToolTipFooterTitle
        {
            get { return (string)GetValue(ToolTipFooterTitleProperty); }
            set { SetValue(ToolTipFooterTitleProperty, value); }
        }
        public string ToolTipFooterDescription
        {
            get { return (string)GetValue(ToolTipFooterDescriptionProperty); }
            set { SetValue(ToolTipFooterDescriptionProperty, value); }
        }
        public Uri ToolTipFooterImage
        {
            get { return (Uri)GetValue(ToolTipFooterImageProperty); }
            set { SetValue(ToolTipFooterImageProperty, value); }
        }
        public string KeyTip
        {
            get { return (string)GetValue(KeyTipProperty); }
            set { SetValue(KeyTipProperty, value); }
        }
        public string ShowNumber
        {
            get { return (string)GetValue(ShowNumberProperty); }
            set { SetValue(ShowNumberProperty, value); }
        }
        public ImageMode ImageMode
        {
            get { return (ImageMode)GetValue(ImageModeProperty); }
            set { SetValue(ImageModeProperty, value); }
        }
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public bool CanSetting
        {
            get { return (bool)GetValue(CanSettingProperty); }
            set { SetValue(CanSettingProperty, value); }
        }
        public bool OnSetting
        {
            get { return (bool)GetValue(OnSettingProperty); }
            set { SetValue(OnSettingProperty, value); }
        }
        #endregion properties
        #endregion Dependency properties

        /// <summary>
        /// Overriding the style key makes WPF look up the default style keyed by this exact type.
        /// Each subclass repeats the override so that it gets its own style rather than this one.
        /// </summary>
        static RibbonButtonBase()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonButtonBase), new FrameworkPropertyMetadata(typeof(RibbonButtonBase)));
        }

        /// <summary>
        /// GetTemplateChild below never returns null, so the null check always passes. A missing
        /// part simply yields a detached Button that cannot be clicked in the UI.
        /// </summary>
        public override void OnApplyTemplate()
        {
            _visibilityButton = GetTemplateChild<Button>(VisibilityButtonName);
            if (_visibilityButton != null)
            {
                _visibilityButton.Click += _visibilityButton_Click;
            }
        }

        /// <summary>
        /// Sets Collapsed rather than Hidden, so the control gives up its layout space as well as
        /// disappearing; nothing in this class restores it.
        /// </summary>
        private void _visibilityButton_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }

        #region GetTemplateChild
        /// <summary>
        /// Wraps the base lookup so callers never see null. When the template lacks a part with
        /// that name, or the part is not of type T, a new T built with its parameterless
        /// constructor is returned instead.
        /// </summary>
        private T GetTemplateChild<T>(string childName)
            where T : FrameworkElement, new()
        {
            var child = GetTemplateChild(childName) as T;
            if (child == null)
            {
                child = new T();
            }
            return child;
        }
        #endregion GetTemplateChild
    }
}
