/*
 * Extends CheckBox with dependency properties for a caption, its trimming and wrapping, a border
 * corner radius and an image. Their defaults are empty text, character ellipsis, no wrapping, zero
 * radius and no image. The class only stores these values and never reads them itself. It also
 * replaces the default style key and offers a clone made by round-tripping the control through
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 多选按钮（可以显示文本）
    /// </summary>
    public class AiCheckBox : CheckBox
    {
        /// <summary>
        /// 显示文本
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string),
            typeof(AiCheckBox), new PropertyMetadata(""));

        /// <summary>
        /// 显示文本
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// 文字裁剪无法显示的字符 
        /// </summary>
        public static readonly DependencyProperty TextTrimmingProperty =
            DependencyProperty.Register("TextTrimming", typeof(TextTrimming),
            typeof(AiCheckBox), new PropertyMetadata(TextTrimming.CharacterEllipsis));

        /// <summary>
        /// 文字裁剪无法显示的字符 
        /// </summary>
        public TextTrimming TextTrimming
        {
            // The default, CharacterEllipsis, cuts text that does not fit and appends an ellipsis.
            get { return (TextTrimming)GetValue(TextTrimmingProperty); }
            set { SetValue(TextTrimmingProperty, value); }
        }

        /// <summary>
        /// 多行显示
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register("TextWrapping", typeof(TextWrapping),
            typeof(AiCheckBox), new PropertyMetadata(TextWrapping.NoWrap));

        /// <summary>
        /// 多行显示
        /// </summary>
        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }

        /// <summary>
        /// 边框圆角
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius),
            typeof(AiCheckBox), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// 边框圆角
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        static AiCheckBox()
        {
            // Points the default style lookup at the AiCheckBox type key, so the style for this
            // class is used instead of the CheckBox one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiCheckBox), new FrameworkPropertyMetadata(typeof(AiCheckBox)));
        }

        /// <summary>
        /// 前景图片               
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(ImageSource),
            typeof(AiCheckBox), new PropertyMetadata(null));

        /// <summary>
        /// 前景图片 
        /// </summary>
        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        /// 克隆自身
        /// </summary>
        /// <returns></returns>
        public AiCheckBox Clone()
        {
            // Serializes the control's current state to a XAML string and parses it back into a
            // new, separate AiCheckBox. The as cast yields null if the parsed root is not an
            // AiCheckBox.
            var xamlText = XamlWriter.Save(this);
            return XamlReader.Parse(xamlText) as AiCheckBox;
        }
    }
}
