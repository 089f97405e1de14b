/*
 * A read-only TextBox that shows its value in a display element and swaps in an inner editable box
 * while EditModel is true. Editing starts from the edit button, or from a click on the display
 * element when the template has no edit button, or from a click on the empty-value prompt. Every
 * change of EditModel runs SetUiState, which toggles the inner box, the display element and the
 * edit button, and while editing listens to the window's mouse presses. Typed text is copied into
 * Text as it changes. Enter, the confirm button, losing focus or a press outside the control calls
 * SubmitText, and the cancel button restores the value saved in _strTempText.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalmeNix.Core;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 类描述：AI平铺式的文本编辑框，点击编辑打开控件
    /// </summary>
    /// <example>
    ///Grid grid = new Grid();
    ///AiPlainTextBox txtPlain = new AiPlainTextBox();  
    ///grid.Children.Add(txtPlain);//添加ai平铺文本框到grid
    ///txtPlain.Margin = new System.Windows.Thickness(20);  
    /// </example>
    [TemplatePart(Name = ButtonEditName, Type = typeof(AiButton))]
    [TemplatePart(Name = ButtonSureName, Type = typeof(AiButton))]
    [TemplatePart(Name = ButtonCancelName, Type = typeof(AiButton))]
    [TemplatePart(Name = TextBoxName, Type = typeof(AiTextBox))]
    public class AiPlainTextBox : TextBox
    {
        /// <summary>
        /// Template parts resolved in OnApplyTemplate. Only the edit button is null-checked before
        /// use; when it is absent, a click on the display element starts editing instead.
        /// </summary>
        private AiButton _btnEdit;
        private AiButton _btnSure;
        private AiButton _btnCancel;
        private AiTextBox _tbContent;
        /// <summary>
        /// The element shown outside edit mode, typed as FrameworkElement, so any element named
        /// txtAppend in the template is accepted.
        /// </summary>
        private FrameworkElement _tbAppend;
        private AiTextBlock _tbNullPrompt;
        /// <summary>
        /// Set once OnApplyTemplate has resolved the parts. SetUiState returns early before that,
        /// so an EditModel set earlier takes effect only when the template is applied.
        /// </summary>
        private bool isApplyTemplated { get; set; }
        #region DependencyProperty

        /// <summary>
        /// 当前编辑状态属性
        /// </summary>
        public static readonly DependencyProperty EditModelProperty =
            DependencyProperty.Register
            ("EditModel", typeof(bool), typeof(AiPlainTextBox),
                new PropertyMetadata(false, EditModelValueChanged), null);

        /// <summary>
        /// 控件编辑按钮
        /// </summary>
        public static readonly DependencyProperty EditVisibleProperty =
            DependencyProperty.Register
            ("EditVisible", typeof(Visibility), typeof(AiPlainTextBox),
                new PropertyMetadata(Visibility.Visible, EditVisibleChanged), null);

        /// <summary>
        /// 控件确定取消按钮
        /// </summary>
        public static readonly DependencyProperty ConfirmButtonsVisbleProperty =
            DependencyProperty.Register
            ("ConfirmButtonsVisble",
                typeof(Visibility),
                typeof(AiPlainTextBox),
                new PropertyMetadata(Visibility.Collapsed),
                null);

        /// <summary>
        /// 平铺文字颜色
        /// </summary>
        public static readonly DependencyProperty AppendTextForegroundProperty =
        DependencyProperty.Register
        ("AppendTextForeground",
            typeof(Brush), typeof(AiPlainTextBox),
            new PropertyMetadata(Brushes.Black)
        );

        /// <summary>
        /// 平铺文字扩展，可追加内容
        /// </summary>
        public static readonly DependencyProperty AppendTextExProperty =
            DependencyProperty.Register
            ("AppendTextEx",
                typeof(string),
                typeof(AiPlainTextBox),
                new PropertyMetadata(""),
                null);

        /// <summary>
        /// 平铺文字字体粗细
        /// </summary>
        public static readonly DependencyProperty AppendTextFontWeightProperty =
        DependencyProperty.Register
        ("AppendTextFontWeight",
            typeof(FontWeight),
            typeof(AiPlainTextBox)
        );

        /// <summary>
        /// 为当前文本框添加默认提示文本，
        /// </summary>
        public static readonly DependencyProperty IsEnableNullPromptProperty =
            DependencyProperty.Register
            ("IsEnableNullPrompt",
                typeof(bool),
                typeof(AiPlainTextBox),
                new PropertyMetadata(false),
                null);

        /// <summary>
        /// 空值提示文本
        /// </summary>
        public static readonly DependencyProperty NullPromptTextProperty =
                    DependencyProperty.Register
                        ("NullPromptText",
                            typeof(string),
                            typeof(AiPlainTextBox),
                            new PropertyMetadata(""),
                            null);
        /// <summary>
        /// 按钮颜色
        /// </summary>
        public static readonly DependencyProperty ButtonColorProperty =
            DependencyProperty.Register
            ("ButtonColor", typeof(Brush), typeof(AiPlainTextBox), new PropertyMetadata(null));
        /// <summary>
        /// 按钮宽度
        /// </summary>
        public static readonly DependencyProperty ButtonWidthProperty =
            DependencyProperty.Register
            ("ButtonWidth", typeof(double), typeof(AiPlainTextBox), new PropertyMetadata(16.0));
        /// <summary>
        /// 按钮高度
        /// </summary>
        public static readonly DependencyProperty ButtonHeightProperty =
            DependencyProperty.Register
            ("ButtonHeight", typeof(double), typeof(AiPlainTextBox), new PropertyMetadata(16.0));
        /// <summary>
        /// 正确按钮高度
        /// </summary>
        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.Register
            ("IconHeight", typeof(double), typeof(AiPlainTextBox), new PropertyMetadata(16.0));
        /// <summary>
        /// 正确按钮宽度
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.Register
            ("IconWidth", typeof(double), typeof(AiPlainTextBox), new PropertyMetadata(16.0));

        #endregion

        #region Event

        /// <summary>
        /// 成功提交编辑事件处理
        /// </summary>
        public delegate void OnEditSubmitHandler(AiPlainTextBox sender);

        /// <summary>
        /// 取消编辑事件处理
        /// </summary>
        public delegate void OnEditCancelHandler(AiPlainTextBox sender);

        /// <summary>
        /// 成功提交编辑事件处理
        /// </summary>
        public event OnEditSubmitHandler OnEditSubmitEvent;

        /// <summary>
        /// 取消编辑事件处理
        /// </summary>
        public event OnEditCancelHandler OnEditCancelEvent;

        #endregion

        #region Constructor

        /// <summary>
        /// Points the default style key at this type, so the theme style for AiPlainTextBox
        /// supplies the template with the named parts.
        /// </summary>
        static AiPlainTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiPlainTextBox),
                new FrameworkPropertyMetadata(typeof(AiPlainTextBox)));
        }
        #endregion
        #region Property
        /// <summary>
        /// 编辑模式
        /// </summary>
        public bool EditModel
        {
            get { return (bool)GetValue(EditModelProperty); }
            set { SetValue(EditModelProperty, value); }
        }
        /// <summary>
        /// Every change of EditModel, whether from code, a binding or the click handlers, redraws
        /// the UI through SetUiState.
        /// </summary>
        private static void EditModelValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AiPlainTextBox evt = d as AiPlainTextBox;
            if (e.NewValue != null && evt != null)
            {
                evt.SetUiState((bool)e.NewValue);
            }
        }
        /// <summary>
        /// 编辑按钮显示状态
        /// </summary>
        public Visibility EditVisible
        {
            get { return (Visibility)GetValue(EditVisibleProperty); }
            set { SetValue(EditVisibleProperty, value); }
        }
        /// <summary>
        /// Reapplies the current mode, so the edit button shows the new visibility when not
        /// editing. While editing, SetUiState keeps the button collapsed regardless of this value.
        /// </summary>
        private static void EditVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AiPlainTextBox evt = d as AiPlainTextBox;
            if (e.NewValue != null && evt != null)
            {
                evt.SetUiState(evt.EditModel);
            }
        }
        /// <summary>
        /// 提交取消按钮显示状态
        /// </summary>
        public Visibility ConfirmButtonsVisble
        {
            get { return (Visibility)GetValue(ConfirmButtonsVisbleProperty); }
            set { SetValue(ConfirmButtonsVisbleProperty, value); }
        }

        /// <summary>
        /// 文本追加
        /// </summary>
        public string AppendTextEx
        {
            get { return (string)GetValue(AppendTextExProperty); }
            set { SetValue(AppendTextExProperty, value); }
        }

        /// <summary>
        /// 追加文本颜色
        /// </summary>
        public Brush AppendTextForeground
        {
            get { return (Brush)GetValue(AppendTextForegroundProperty); }
            set { SetValue(AppendTextForegroundProperty, value); }
        }

        /// <summary>
        /// 追加文本字体粗细
        /// </summary>
        public FontWeight AppendTextFontWeight
        {
            get { return (FontWeight)GetValue(AppendTextFontWeightProperty); }
            set { SetValue(AppendTextFontWeightProperty, value); }
        }

        /// <summary>
        /// 是否启用空值提示
        /// </summary>
        public bool IsEnableNullPrompt
        {
            get { return (bool)GetValue(IsEnableNullPromptProperty); }
            set { SetValue(IsEnableNullPromptProperty, value); }
        }

        /// <summary>
        /// 空值提示文本
        /// </summary>
        public string NullPromptText
        {
            get { return (string)GetValue(NullPromptTextProperty); }
            set { SetValue(NullPromptTextProperty, value); }
        }
        /// <summary>
        /// 按钮颜色
        /// </summary>
        public Brush ButtonColor
        {
            get { return (Brush)GetValue(ButtonColorProperty); }
            set { SetValue(ButtonColorProperty, value); }
        }
        /// <summary>
        /// 按钮宽度
        /// </summary>
        public double ButtonWidth
        {
            get { return (double)GetValue(ButtonWidthProperty); }
            set { SetValue(ButtonWidthProperty, value); }
        }
        /// <summary>
        /// 按钮高度
        /// </summary>
        public double ButtonHeight
        {
            get { return (double)GetValue(ButtonHeightProperty); }
            set { SetValue(ButtonHeightProperty, value); }
        }
        /// <summary>
        /// 正确按钮高度
        /// </summary>
        public double IconHeight
        {
            get { return (double)GetValue(IconHeightProperty); }
            set { SetValue(IconHeightProperty, value); }
        }
        /// <summary>
        /// 正确按钮宽度
        /// </summary>
        public double IconWidth
        {
            get { return (double)GetValue(IconWidthProperty); }
            set { SetValue(IconWidthProperty, value); }
        }
        #endregion

        #region Render
        #region field
        //预设template的Name
        private const string ButtonEditName = "ButtonEdit";
        /// <summary>
        /// Names that OnApplyTemplate looks up; a template must use exactly these names for its
        /// parts.
        /// </summary>
        private const string ButtonSureName = "ButtonSure";
        private const string ButtonCancelName = "ButtonCancel";
        private const string TextBoxName = "tbContent";
        private const string TextBlockAppendName = "txtAppend";
        private const string TextBlockNullPromptName = "txtNullPrompt";

        #endregion
        /// <summary>
        /// 初始化控件
        /// </summary>
        public override void OnApplyTemplate()
        {
            // GetTemplateChild returns null when a name is missing or the part has another type.
            _btnEdit = GetTemplateChild<AiButton>(ButtonEditName);
            _btnSure = GetTemplateChild<AiButton>(ButtonSureName);
            _btnCancel = GetTemplateChild<AiButton>(ButtonCancelName);
            _tbContent = GetTemplateChild<AiTextBox>(TextBoxName);
            _tbAppend = GetTemplateChild<FrameworkElement>(TextBlockAppendName);
            _tbNullPrompt = GetTemplateChild<AiTextBlock>(TextBlockNullPromptName);

            // The flag must be set before SetUiState, or the call would return without applying
            // the current EditModel.
            isApplyTemplated = true;
            SetUiState(this.EditModel);
            // The TextChanged handler is attached only further down, so this copy does not echo
            // back into Text. The same value is saved as the one to restore on cancel or on an
            // empty submit.
            _tbContent.Text = this.Text;
            _tbContent.Select(0, _tbContent.Text.Length);
            _strTempText = this.Text;
            // With an edit button, editing starts from its Click. Without one, it starts from a
            // left press on the display element.
            if (_btnEdit != null)
            {
                _btnEdit.Click += BtnEditOnClick;
            }
            else
            {
                this._tbAppend.MouseLeftButtonDown += TbAppendOnMouseLeftButtonDown;
            }

            // Confirm and cancel react to the mouse press through PreviewMouseLeftButtonDown
            // rather than to a completed Click.
            _btnSure.PreviewMouseLeftButtonDown += BtnSureOnClick;
            _btnCancel.PreviewMouseLeftButtonDown += BtnCancelOnClick;

            _tbContent.LostFocus += _tbContent_LostFocus;
            _tbContent.KeyDown += TbContentOnKeyDown;
            _tbContent.TextChanged += _tbContent_TextChanged;
            _tbNullPrompt.MouseLeftButtonDown += _tbNullPrompt_MouseLeftButtonDown;
            // The outer TextBox stays read-only; all typing goes to the inner box.
            IsReadOnly = true;
        }

        /// <summary>
        /// Hides the prompt and enters edit mode. When EditModel is already true, setting it again
        /// would not raise the change callback, so SetUiState is called directly instead.
        /// </summary>
        void _tbNullPrompt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_tbNullPrompt.Visibility == Visibility.Visible)
            {
                _tbNullPrompt.Visibility = Visibility.Collapsed;
            }
            if (this.EditModel)
            {
                SetUiState(true);
            }
            else
            {
                this.EditModel = true;
            }
        }

        /// <summary>
        /// Mirrors each change of the inner box into Text, so Text already holds the typed value
        /// when submit or cancel runs.
        /// </summary>
        void _tbContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_tbContent.Text != null)
            {
                this.Text = _tbContent.Text;
                string strText = _tbContent.Text;
                // Trim(' ') removes only space characters, so text made only of tabs or line
                // breaks counts as non-empty.
                strText = strText.Trim(' ');
                // Every branch sets the edit-mode border of 1. SetUiState resets it to 0 when
                // leaving edit mode.
                if (IsEnableNullPrompt)
                {
                    if (string.IsNullOrEmpty(strText))
                    {
                        _tbContent.BorderThickness = new Thickness(1);
                    }
                    else
                    {
                        _tbContent.BorderThickness = new Thickness(1);
                    }
                }
                else
                {
                    _tbContent.BorderThickness = new Thickness(1);
                }
                if (string.IsNullOrEmpty(strText))
                {
                    // The prompt appears only when all three hold: IsEnableNullPrompt is true,
                    // NullPromptText is not null, and the text trims to empty.
                    if (IsEnableNullPrompt)
                    {
                        if (NullPromptText != null)
                        {
                            _tbNullPrompt.Text = NullPromptText;
                            _tbNullPrompt.Visibility = Visibility.Visible;
                        }
                    }
                }
                else
                {
                    // Non-empty text hides the prompt even when the prompt feature is off.
                    _tbNullPrompt.Visibility = Visibility.Collapsed;
                }
            }

        }

        /// <summary>
        /// 设置编辑、非编辑模式UI状态
        /// </summary>
        /// <param name="bEnable"></param>
        private void SetUiState(bool bEnable)
        {
            if (!isApplyTemplated)
                return;
            // The window-level handler is removed on every call. Entering edit mode twice
            // therefore never attaches it twice, and leaving edit mode leaves it detached. Without
            // a host window, a press outside the control does not submit.
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.PreviewMouseLeftButtonDown -= AiPlainTextBox_PreviewMouseLeftButtonDown;
            }
            if (bEnable)
            {
                string strText = _tbContent.Text;
                strText = strText.Trim(' ');
                if (IsEnableNullPrompt)
                {
                    if (string.IsNullOrEmpty(strText))
                    {

                        _tbContent.BorderThickness = new Thickness(1);
                    }
                    else
                    {
                        _tbContent.BorderThickness = new Thickness(1);
                    }
                }
                else
                {
                    _tbContent.BorderThickness = new Thickness(1);
                }
                _tbContent.IsReadOnly = false;
                _tbContent.Focusable = true;
                _tbContent.Visibility = Visibility.Visible;
                // Focus plus a full selection lets the first keystroke replace the whole value.
                _tbContent.Focus();
                _tbContent.Select(0, _tbContent.Text.Length);
                _tbAppend.Visibility = Visibility.Collapsed;
                if (_btnEdit != null)
                {
                    _btnEdit.Visibility = Visibility.Collapsed;
                }
                if (window != null)
                {
                    // While editing, every left press anywhere in the window reaches
                    // AiPlainTextBox_PreviewMouseLeftButtonDown, which submits only when the press
                    // lands outside this control.
                    window.PreviewMouseLeftButtonDown += AiPlainTextBox_PreviewMouseLeftButtonDown;
                }
            }
            else
            {
                // Leaving edit mode hides and locks the inner box, shows the display element, and
                // gives the edit button back its EditVisible value.
                _tbContent.BorderThickness = new Thickness(0);
                _tbContent.IsReadOnly = true;
                _tbContent.Focusable = false;
                _tbContent.Visibility = Visibility.Collapsed;
                _tbAppend.Visibility = Visibility.Visible;
                if (_btnEdit != null)
                {
                    _btnEdit.Visibility = EditVisible;
                }
            }
        }
        #endregion

        #region 编辑状态退出
        /// <summary>
        /// 捕获窗口中鼠标点击的位置，点击位置超出文本框范围时提交编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiPlainTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // GetPosition(this) is relative to this control's top-left corner. For example, with
            // ActualWidth 200, a press at X = -5 or X = 210 submits, while X = 100 with Y inside
            // the height does not. The submit sets EditModel to false, and the resulting
            // SetUiState call detaches this handler.
            var uiElement = e.GetPosition(this);
            if (uiElement.X < 0 || uiElement.Y < 0 || uiElement.X > this.ActualWidth || uiElement.Y > this.ActualHeight)
            {
                SubmitText();
            }
        }
        private void TbContentOnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            // Only Enter (Key.Return) submits; every other key is handled by the inner box as
            // usual.
            if (keyEventArgs.Key != Key.Return)
                return;

            SubmitText();
        }
        /// <summary>
        /// When the inner value trims to empty, it is replaced by _strTempText and reported as a
        /// cancel. Any other value becomes Text and is reported as a submit. Handlers run before
        /// EditModel is cleared, so they still see edit mode. A public call made while EditModel is
        /// already false still raises the events and only skips the mode reset.
        /// </summary>
        public void SubmitText()
        {
            string strText = _tbContent.Text.Trim(' ');
            if (string.IsNullOrEmpty(strText))
            {
                this.Text = _strTempText;
                // Setting the inner text raises TextChanged, which also copies the restored value
                // into Text.
                _tbContent.Text = _strTempText;
                this.CallEventHandle(false);
                if (this.EditModel)
                {
                    this.EditModel = false;
                }
            }
            else
            {
                this.Text = _tbContent.Text;
                this.CallEventHandle();
                if (this.EditModel)
                {
                    this.EditModel = false;
                }

            }
        }
        #endregion

        #region 文字框按钮处理

        /// <summary>
        /// The value restored on cancel or on an empty submit. It is captured when the template is
        /// applied and whenever editing starts from the edit button or the display element, but not
        /// when editing starts from a click on the prompt.
        /// </summary>
        private string _strTempText = string.Empty;
        /// <summary>
        /// 文字编辑框失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _tbContent_LostFocus(object sender, RoutedEventArgs e)
        {
            // Focus lost while the mouse is over this control, for example when moving to its own
            // confirm or cancel button, is ignored. Otherwise an active edit is submitted.
            if (this.IsMouseOver)
            {
                return;
            }
            if (!this.EditModel)
            {
                return;
            }
            SubmitText();
        }

        /// <summary>
        /// 确定按钮处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="routedEventArgs"></param>
        private void BtnSureOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            SubmitText();
        }
        /// <summary>
        /// 调用事件处理
        /// </summary>
        private void CallEventHandle(bool bSubmit = true)
        {
            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call cannot cause a null invocation.
            if (bSubmit)
            {
                OnEditSubmitHandler evt = this.OnEditSubmitEvent;
                if (evt != null)
                {
                    evt(this);
                }
                // Submits also broadcast "MSG_EDITCOMPLETE" with this control through the
                // messenger obtained from CoreFactory. Cancels send no message.
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues("MSG_EDITCOMPLETE", this);
            }
            else
            {
                OnEditCancelHandler evt = this.OnEditCancelEvent;
                if (evt != null)
                {
                    evt(this);
                }
            }
        }

        /// <summary>
        /// 取消按钮处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="routedEventArgs"></param>
        private void BtnCancelOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            // Restores the saved value in both Text and the inner box. Restoring an empty value
            // raises TextChanged, which may show the prompt; the next step hides it again.
            this.Text = _strTempText;
            _tbContent.Text = _strTempText;

            if (IsEnableNullPrompt)
            {
                _tbNullPrompt.Visibility = Visibility.Collapsed;
            }
            this.CallEventHandle(false);
            // Unlike SubmitText, EditModel is cleared unconditionally; this is a no-op when it is
            // already false.
            this.EditModel = false;
        }

        #endregion

        #region 查看/编辑状态切换按钮处理

        /// <summary>
        /// 编辑按钮触发函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="routedEventArgs"></param>
        private void BtnEditOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            // Saves Text before entering edit mode so cancel can restore it. The selection here
            // also covers the case where EditModel was already true and no callback ran.
            this._strTempText = this.Text;
            this.EditModel = true;
            _tbContent.Select(0, _tbContent.Text.Length);
        }

        /// <summary>
        /// 当没有编辑按钮时在文本显示区域映射单击编辑事件到处理逻辑
        /// </summary>
        private void TbAppendOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same start-of-edit steps as the edit button, used when the template has no edit
            // button.
            this._strTempText = this.Text;
            this.EditModel = true;
            _tbContent.Select(0, _tbContent.Text.Length);
        }
        /// <summary>
        /// 获取指定名称的模板子元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="childName"></param>
        /// <returns></returns>
        private T GetTemplateChild<T>(string childName) where T : FrameworkElement, new()
        {
            // The as cast yields null for a missing part or a part of another type. The new()
            // constraint limits T to types with a public parameterless constructor.
            return base.GetTemplateChild(childName) as T;
        }

        #endregion

    }
}
