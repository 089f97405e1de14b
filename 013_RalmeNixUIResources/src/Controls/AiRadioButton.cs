/*
 * A radio button whose look comes from a Style keyed by its own type. It adds dependency
 * properties for that template to bind: the size, geometry and brush of the check mark shown when
 * selected, an icon size, and a text string. The code here only stores these values and never
 * reacts to them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalmeNix.UIResources.Controls
{
    public class AiRadioButton : RadioButton
    {
        static AiRadioButton()
        {
            // Overriding the default style key makes WPF look up the theme Style keyed by
            // typeof(AiRadioButton) instead of the base RadioButton style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiRadioButton), new FrameworkPropertyMetadata(typeof(AiRadioButton)));
        }

        /// <summary>
        /// 选中后勾的宽度
        /// </summary>
        public static readonly DependencyProperty CheckTokenWidthProperty =
            DependencyProperty.Register("CheckTokenWidth", typeof(double), typeof(AiRadioButton), new PropertyMetadata(0d));

        /// <summary>
        /// 选中后勾的宽度
        /// </summary>
        public double CheckTokenWidth
        {
            get { return (double)GetValue(CheckTokenWidthProperty); }
            set { SetValue(CheckTokenWidthProperty, value); }
        }

        /// <summary>
        /// 选中后勾的高度
        /// </summary>
        public static readonly DependencyProperty CheckTokenHeightProperty =
            DependencyProperty.Register("CheckTokenHeight", typeof(double), typeof(AiRadioButton), new PropertyMetadata(0d));

        /// <summary>
        /// 选中后勾的高度
        /// </summary>
        public double CheckTokenHeight
        {
            get { return (double)GetValue(CheckTokenHeightProperty); }
            set { SetValue(CheckTokenHeightProperty, value); }
        }

        #region icon

        /// <summary>
        /// 选中后勾的样式
        /// </summary>
        public static readonly DependencyProperty PathDataProperty =
            DependencyProperty.Register("PathData", typeof(Geometry), typeof(AiRadioButton), new PropertyMetadata(new PathGeometry()));

        /// <summary>
        /// 选中后勾的样式
        /// </summary>
        public Geometry PathData
        {
            get { return (Geometry)GetValue(PathDataProperty); }
            set { SetValue(PathDataProperty, value); }
        }

        /// <summary>
        /// 选中后勾的样式颜色
        /// </summary>
        public static readonly DependencyProperty PathColorProperty =
            DependencyProperty.Register("PathColor", typeof(Brush), typeof(AiRadioButton), new PropertyMetadata(null));

        /// <summary>
        /// 选中后勾的样式颜色
        /// </summary>
        public Brush PathColor
        {
            get { return (Brush)GetValue(PathColorProperty); }
            set { SetValue(PathColorProperty, value); }
        }

        /// <summary>
        /// 选中后勾的宽度
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.Register("IconWidth", typeof(double), typeof(AiRadioButton), new PropertyMetadata(0d));

        /// <summary>
        /// 选中后勾的宽度
        /// </summary>
        public double IconWidth
        {
            get { return (double)GetValue(IconWidthProperty); }
            set { SetValue(IconWidthProperty, value); }
        }

        /// <summary>
        /// 选中后勾的高度
        /// </summary>
        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.Register("IconHeight", typeof(double), typeof(AiRadioButton), new PropertyMetadata(0d));

        /// <summary>
        /// 选中后勾的高度
        /// </summary>
        public double IconHeight
        {
            get { return (double)GetValue(IconHeightProperty); }
            set { SetValue(IconHeightProperty, value); }
        }

        /// <summary>
        /// 按钮文字
        /// </summary>
        public static readonly DependencyProperty TextProperty =
       DependencyProperty.Register("Text", typeof(string), typeof(AiRadioButton), new PropertyMetadata(""));

        /// <summary>
        /// 按钮文字
        /// </summary>
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        #endregion
    }
}
