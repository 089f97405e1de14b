/*
 * A text box derived from AiTextBox that adds properties for a tip text (vertical alignment, font
 * size, margin and NullText), which its style can bind to. It also has a read-only HasText flag
 * kept in step with Text. The static constructor points the default style at this type and hooks
 * Text changes to update HasText. The clear-button handler empties Text, which clears HasText
 * through the same path.
 */
using System.Windows;
using System.ComponentModel;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 信息文本框下面有两条线分割
    /// </summary>
    public class AiInfoTextBox : AiTextBox
    {
        public AiInfoTextBox()
        {
            DesignerProperties.GetIsInDesignMode(this);
        }

        #region TipTextVerticalAlignment
        /// <summary>
        /// 提示文本垂直对齐方式
        /// </summary>
        public static readonly DependencyProperty TipTextVerticalAlignmentProperty =
        DependencyProperty.Register("TipTextVerticalAlignment", typeof(VerticalAlignment), typeof(AiInfoTextBox), new PropertyMetadata(VerticalAlignment.Center));

        /// <summary>
        /// 提示文本垂直对齐方式
        /// </summary>
        public VerticalAlignment TipTextVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(AiInfoTextBox.TipTextVerticalAlignmentProperty); }
            set { SetValue(AiInfoTextBox.TipTextVerticalAlignmentProperty, value); }
        }
        #endregion

        #region NullText
        public static readonly DependencyProperty NullTextProperty =
            DependencyProperty.Register("NullText", typeof(string), typeof(AiInfoTextBox), new PropertyMetadata(null));

        public string NullText
        {
            get { return (string)GetValue(NullTextProperty); }
            set { SetValue(NullTextProperty, value); }
        }
        #endregion

        #region 事件

        /// <summary>
        /// Only this private key can set HasText, so the flag is read-only from outside;
        /// TextPropertyChanged is the only code that writes it.
        /// </summary>
        private static readonly DependencyPropertyKey HasTextPropertyKey =
            DependencyProperty.RegisterReadOnly("HasText", typeof(bool), typeof(AiInfoTextBox), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty HasTextProperty = HasTextPropertyKey.DependencyProperty;

        public bool HasText
        {
            get { return (bool)GetValue(HasTextProperty); }
        }

        static AiInfoTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiInfoTextBox), new FrameworkPropertyMetadata(typeof(AiInfoTextBox)));
            // Overriding Text's metadata adds TextPropertyChanged for this type. WPF merges it
            // with the base callback rather than replacing it.
            TextProperty.OverrideMetadata(typeof(AiInfoTextBox), new FrameworkPropertyMetadata(TextPropertyChanged));
        }

        private static void TextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            AiInfoTextBox ctrl = (AiInfoTextBox)sender;
            // Example: typing the first character turns HasText true, and deleting the last one
            // turns it false. Other edits leave it unchanged, so no change notification is raised
            // for them.
            bool hasText = ctrl.Text.Length > 0;
            if (hasText != ctrl.HasText)
                ctrl.SetValue(HasTextPropertyKey, hasText);
        }
        #endregion

        #region TipFontSize
        public static readonly DependencyProperty TipFontSizeProperty =
           DependencyProperty.Register("TipFontSize", typeof(double), typeof(AiInfoTextBox), new PropertyMetadata(0d));

        public double TipFontSize
        {
            get { return (double)GetValue(TipFontSizeProperty); }
            set { SetValue(TipFontSizeProperty, value); }
        }
        #endregion

        #region TipMargin
        public static readonly DependencyProperty TipMarginProperty =
            DependencyProperty.Register("TipMargin", typeof(Thickness), typeof(AiInfoTextBox), new PropertyMetadata(new Thickness(0)));

        public Thickness TipMargin
        {
            get { return (Thickness)GetValue(TipMarginProperty); }
            set { SetValue(TipMarginProperty, value); }
        }
        #endregion 

        public override void _btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Emptying Text also resets HasText through TextPropertyChanged.
            this.Text = "";
        }
    }
}
