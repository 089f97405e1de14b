/*
 * A TextBox that selects all its text on the click that focuses it, and can show a clear button
 * from its template. A PreviewMouseDown handler is attached while the box is unfocused: it focuses
 * the box, selects all and swallows the press. GotFocus detaches it so later clicks place the
 * caret normally, and LostFocus attaches it again. Clicking the btnClear part empties Text and
 * then raises OnAiBtnClear.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalmeNix.UIResources.Controls
{
    [TemplatePart(Name = ClearButtonName, Type = typeof(Button))]
    public class AiTextBox : TextBox
    {
        private const string ClearButtonName = "btnClear";
        /// <summary>
        /// Null when the template has no child named btnClear or that child is not an AiButton; in
        /// that case no clear handling is wired.
        /// </summary>
        public AiButton _btnClear;


        public event RoutedEventHandler OnAiBtnClear;
        private void ItemCtrl_OnAiBtnClear(object sender, RoutedEventArgs e)
        {
            Text = "";
            if (OnAiBtnClear != null)
            {
                OnAiBtnClear.Invoke(sender, e);
            }
        }

        public static readonly DependencyProperty CornerRadiusProperty =
           DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(AiTextBox), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Defaults to Collapsed. ClearButtonBrush below has no registered default and reads null
        /// until set.
        /// </summary>
        public static readonly DependencyProperty ClearButtonVisibilityProperty =
           DependencyProperty.Register("ClearButtonVisibility", typeof(Visibility), typeof(AiTextBox), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty ClearButtonBrushProperty =
           DependencyProperty.Register("ClearButtonBrush", typeof(Brush), typeof(AiTextBox));

        public CornerRadius CornerRadius
        {
            set { SetValue(CornerRadiusProperty, value); }
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
        }

        public Visibility ClearButtonVisibility
        {
            get { return (Visibility)GetValue(ClearButtonVisibilityProperty); }
            set { SetValue(ClearButtonVisibilityProperty, value); }
        }

        public Brush ClearButtonBrush
        {
            get { return (Brush)GetValue(ClearButtonBrushProperty); }
            set { SetValue(ClearButtonBrushProperty, value); }
        }

        static AiTextBox()
        {
            // DefaultStyleKeyPropertyを使って、スタイルを適用する
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiTextBox), new FrameworkPropertyMetadata(typeof(AiTextBox)));
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Template children exist only from this point, so the clear button is looked up here.
            _btnClear = GetTemplateChild(ClearButtonName) as AiButton;
            PreviewMouseDown += AiTextBox_PreviewMouseDown;
            GotFocus += AiTextBox_GotFocus;
            LostFocus += AiTextBox_LostFocus;
            if (_btnClear != null)
            {
                //防止重复执行
                _btnClear.Click -= ItemCtrl_OnAiBtnClear;
                _btnClear.Click += ItemCtrl_OnAiBtnClear;
            }
        }

        void AiTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            PreviewMouseDown += AiTextBox_PreviewMouseDown;
        }

        void AiTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Focus();
            // GotFocus reads neither argument, so it is called directly with nulls to select all
            // and detach this handler.
            AiTextBox_GotFocus(null, null);
            // Marking the press handled keeps the text box's own mouse handling from replacing the
            // selection with a caret.
            e.Handled = true;
        }

        void AiTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectAll();
            PreviewMouseDown -= AiTextBox_PreviewMouseDown;
        }

        /// <summary>
        /// Not attached to any event here; the template button is wired to ItemCtrl_OnAiBtnClear
        /// instead.
        /// </summary>
        public virtual void _btnClear_Click(object sender, RoutedEventArgs e)
        {
            Text = "";
        }
    }
}
