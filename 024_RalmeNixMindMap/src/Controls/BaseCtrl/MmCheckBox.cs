/*
 * Extends AiCheckBox with six dependency properties for an image, a vector path and its brush, a
 * text label and an icon size, so a control template can bind to them. The static constructor
 * registers all six and points the default style key at MmCheckBox, so WPF looks up a style keyed
 * by this type instead of the base one. The CLR properties only forward to GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Media;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.MindMap.Controls.BaseCtrl
{
    public class MmCheckBox : AiCheckBox
    {
        public static readonly DependencyProperty ImageSourceProperty;
        public static readonly DependencyProperty PathDataProperty;
        public static readonly DependencyProperty TextProperty;
        public static readonly DependencyProperty PathColorProperty;
        public static readonly DependencyProperty IconWidthProperty;
        public static readonly DependencyProperty IconHeightProperty;

        /// <summary>
        /// Registration happens once per type, before any instance exists, which the static
        /// constructor guarantees. The reference-type properties default to null and both icon
        /// sizes default to 0.0, so an icon with no size set reports zero width and height.
        /// </summary>
        static MmCheckBox()
        {
            ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(MmCheckBox),new PropertyMetadata(null));
            PathDataProperty = DependencyProperty.Register("PathData", typeof (Geometry), typeof (MmCheckBox),new PropertyMetadata(null));
            TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MmCheckBox),
                new PropertyMetadata(null));
            PathColorProperty = DependencyProperty.Register("PathColor", typeof (Brush), typeof (MmCheckBox),
                new PropertyMetadata(null));
            IconWidthProperty = DependencyProperty.Register("IconWidth", typeof (double), typeof (MmCheckBox),
                new PropertyMetadata((double) 0));
            IconHeightProperty = DependencyProperty.Register("IconHeight", typeof (double), typeof (MmCheckBox),
                new PropertyMetadata((double) 0));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(MmCheckBox),
                new FrameworkPropertyMetadata(typeof(MmCheckBox)));
        }
        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public Geometry PathData
        {
            get { return (Geometry) GetValue(PathDataProperty); }
            set { SetValue(PathDataProperty, value); }
        }

        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public Brush PathColor
        {
            get { return (Brush) GetValue(PathColorProperty); }
            set { SetValue(PathColorProperty, value); }
        }

        public double IconWidth
        {
            get { return (double) GetValue(IconWidthProperty); }
            set { SetValue(IconWidthProperty, value); }
        }

        public double IconHeight
        {
            get { return (double) GetValue(IconHeightProperty); }
            set { SetValue(IconHeightProperty, value); }
        }
    }
}
