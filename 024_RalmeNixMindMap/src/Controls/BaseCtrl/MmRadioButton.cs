/*
 * Extends AiRadioButton with dependency properties for an image, a corner radius, text wrapping, a
 * label and a vector path, so a template can bind to these values. They are registered in the
 * static constructor together with a default style key for MmRadioButton, and the wrappers only
 * forward to GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Media;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.MindMap.Controls.BaseCtrl
{
    public class MmRadioButton : AiRadioButton
    {
        public static readonly DependencyProperty ImageSourceProperty;
        public static readonly DependencyProperty CornerRadiusProperty;
        public static readonly DependencyProperty TextWrappingProperty;
        public static readonly DependencyProperty TextProperty;
        public static readonly DependencyProperty PathDataProperty;

        /// <summary>
        /// Defaults are no image, no text and no path, square corners from CornerRadius(0), and
        /// WrapWithOverflow, which breaks lines at word boundaries and lets a single word longer
        /// than the width overflow.
        /// </summary>
        static MmRadioButton()
        {
            ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(MmRadioButton),new PropertyMetadata(null));
            CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(MmRadioButton), new PropertyMetadata(new CornerRadius(0)));
            TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(MmRadioButton), new PropertyMetadata(TextWrapping.WrapWithOverflow));
            TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MmRadioButton), new PropertyMetadata(null));
            PathDataProperty = DependencyProperty.Register("PathData", typeof(Geometry), typeof(MmRadioButton), new PropertyMetadata(null));

            // Without this override the control would keep whatever default style key the base
            // class resolves to.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MmRadioButton),
                new FrameworkPropertyMetadata(typeof(MmRadioButton)));
        }
        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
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
    }
}
