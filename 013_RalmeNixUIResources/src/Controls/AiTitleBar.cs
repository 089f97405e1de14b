/*
 * A ContentControl for a title bar that exposes CornerRadius and GradientWidth for its default
 * style, which is looked up under the AiTitleBar key.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.UIResources.Controls
{
    public class AiTitleBar : ContentControl
    {
        public static readonly DependencyProperty CornerRadiusProperty =
           DependencyProperty.Register("CornerRadius", typeof(CornerRadius),typeof(AiTitleBar), new FrameworkPropertyMetadata(default(CornerRadius)));

        /// <summary>
        /// The default must be the double 0.0, because WPF rejects a registration whose default
        /// value does not match the property type.
        /// </summary>
        public static readonly DependencyProperty GradientWidthProperty =
           DependencyProperty.Register("GradientWidth", typeof(double), typeof(AiTitleBar), new PropertyMetadata(0.0));


        static AiTitleBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiTitleBar), new FrameworkPropertyMetadata(typeof(AiTitleBar)));
        }

        public CornerRadius CornerRadius
        {
            set { SetValue(CornerRadiusProperty, value); }
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
        }


        public double GradientWidth
        {
            set { SetValue(GradientWidthProperty, value); }
            get { return (double)GetValue(GradientWidthProperty); }
        }
    }
}
