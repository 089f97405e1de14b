/*
 * Lets the user enter a number of at most two digits, such as one field of a clock, through a
 * keypad in a popup. OnApplyTemplate finds the popup, the display grid and eleven keypad buttons
 * in the template by name and hooks their events. Clicking the grid opens the popup unless
 * IsLocked, and arms _isReset so the first digit replaces the current value. Later digits append
 * to SelectedNum while it is below 10 and the result stays within MaxNum; backspace drops the last
 * digit, and OkCommand only closes the popup. A template part that is missing or of the wrong type
 * just leaves its interaction inert.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using RalmeNix.LaunchMVVM.Command;

namespace RalmeNix.CustomControls.NumberInput
{
    /// <summary>
    /// 时钟数字输入控件
    /// </summary>
    [TemplatePart(Name = NumPopupName, Type = typeof(Popup))]
    [TemplatePart(Name = GridNumberName, Type = typeof(Grid))]
    [TemplatePart(Name = Key1PartName, Type = typeof(Button))]
    [TemplatePart(Name = Key2PartName, Type = typeof(Button))]
    [TemplatePart(Name = Key3PartName, Type = typeof(Button))]
    [TemplatePart(Name = Key4PartName, Type = typeof(Button))]
    [TemplatePart(Name = Key5PartName, Type = typeof(Button))]
    [TemplatePart(Name = Key6PartName, Type = typeof(Button))]
    [TemplatePart(Name = Key7PartName, Type = typeof(Button))]
    [TemplatePart(Name = Key8PartName, Type = typeof(Button))]
    [TemplatePart(Name = Key9PartName, Type = typeof(Button))]
    [TemplatePart(Name = Key0PartName, Type = typeof(Button))]
    [TemplatePart(Name = BackPartName, Type = typeof(Button))]
    public class ClockNumInputControl : Control
    {
        /// <summary>
        /// 对话框中Popup
        /// </summary>
        private const string NumPopupName = "NumPopup";

        /// <summary>
        /// 对话框中数值输出控件
        /// </summary>
        private const string GridNumberName = "GridNumber";

        /// <summary>
        /// 数字1按钮的元素名称
        /// </summary>
        private const string Key1PartName = "key1";

        /// <summary>
        /// 数字2按钮的元素名称
        /// </summary>
        private const string Key2PartName = "key2";

        /// <summary>
        /// 数字3按钮的元素名称
        /// </summary>
        private const string Key3PartName = "key3";

        /// <summary>
        /// 数字4按钮的元素名称
        /// </summary>
        private const string Key4PartName = "key4";

        /// <summary>
        /// 数字5按钮的元素名称
        /// </summary>
        private const string Key5PartName = "key5";

        /// <summary>
        /// 数字6按钮的元素名称
        /// </summary>
        private const string Key6PartName = "key6";

        /// <summary>
        /// 数字7按钮的元素名称
        /// </summary>
        private const string Key7PartName = "key7";

        /// <summary>
        /// 数字8按钮的元素名称
        /// </summary>
        private const string Key8PartName = "key8";

        /// <summary>
        /// 数字9按钮的元素名称
        /// </summary>
        private const string Key9PartName = "key9";

        /// <summary>
        /// 数字0按钮的元素名称
        /// </summary>
        private const string Key0PartName = "key0";

        /// <summary>
        /// 退格按钮的元素名称
        /// </summary>
        private const string BackPartName = "keyBackspace";

        /// <summary>
        /// Popup holding the keypad; while it is null, clicking the grid and the OK command do
        /// nothing.
        /// </summary>
        private Popup _numPopup;

        /// <summary>
        /// Display area whose left-button release opens the keypad popup.
        /// </summary>
        private Grid _gridNumber;

        /// <summary>
        /// All ten digit buttons share _keyButton_Click, which reads the digit from the button's
        /// Tag, not from which of these fields holds the button.
        /// </summary>
        private Button _key1Button;

        private Button _key2Button;

        private Button _key3Button;

        private Button _key4Button;

        private Button _key5Button;

        private Button _key6Button;

        private Button _key7Button;

        private Button _key8Button;

        private Button _key9Button;

        private Button _key0Button;

        /// <summary>
        /// Wired to _backButton_Click, which removes the last digit of SelectedNum.
        /// </summary>
        private Button _backButton;

        /// <summary>
        /// 按下按钮后，根据次属性判断 是否清空文本框中文本，
        /// 点击余退格键不影响
        /// </summary>
        private bool _isReset;

        #region Public Properties

        /// <summary>
        /// Num的最大值
        /// </summary>
        public static readonly DependencyProperty MaxNumProperty = DependencyProperty.Register(
            "MaxNum", typeof(int), typeof(ClockNumInputControl), new UIPropertyMetadata(0));

        /// <summary>
        /// Num的最小值
        /// </summary>
        public static readonly DependencyProperty MinNumProperty = DependencyProperty.Register(
            "MinNum", typeof(int), typeof(ClockNumInputControl), new UIPropertyMetadata(0));

        /// <summary>
        /// Num的选择值
        /// </summary>
        public static readonly DependencyProperty SelectedNumProperty = DependencyProperty.Register(
            "SelectedNum", typeof(int), typeof(ClockNumInputControl), new PropertyMetadata());

        /// <summary>
        /// IsLargeModel
        /// </summary>
        public static readonly DependencyProperty IsLargeModelProperty =
            DependencyProperty.Register("IsLargeModel", typeof(bool), typeof(ClockNumInputControl),
            new PropertyMetadata(false));

        /// <summary>
        /// IsLockedProperty
        /// </summary>
        public static readonly DependencyProperty IsLockedProperty =
            DependencyProperty.Register("IsLocked", typeof(bool), typeof(ClockNumInputControl),
            new PropertyMetadata(false));

        /// <summary>
        /// ColonVisibilityProperty
        /// </summary>
        public static readonly DependencyProperty ColonVisibilityProperty =
            DependencyProperty.Register("ColonVisibility", typeof(Visibility), typeof(ClockNumInputControl),
            new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Num的最大值
        /// 不允许动态修改。
        /// </summary>
        public int MaxNum
        {
            // Caps every value the keypad can produce; with the default of 0, the digit 0 is the
            // only key that is accepted.
            get { return (int)GetValue(MaxNumProperty); }
            set { SetValue(MaxNumProperty, value); }
        }

        /// <summary>
        /// Num的最小值
        /// 不允许动态修改。
        /// </summary>
        public int MinNum
        {
            get { return (int)GetValue(MinNumProperty); }
            set { SetValue(MinNumProperty, value); }
        }

        /// <summary>
        /// Num的输入值
        /// </summary>
        public int SelectedNum
        {
            // Written by the digit and backspace handlers on each key press, so bindings see every
            // intermediate value; its default is 0.
            get { return (int)GetValue(SelectedNumProperty); }
            set { SetValue(SelectedNumProperty, value); }
        }

        /// <summary>
        /// 获取或设置数字输入控制框是否为大模式
        /// </summary>
        public bool IsLargeModel
        {
            get { return (bool)GetValue(IsLargeModelProperty); }
            set { SetValue(IsLargeModelProperty, value); }
        }

        /// <summary>
        /// 获取或设置数字输入控制框是否被锁定输入
        /// </summary>
        public bool IsLocked
        {
            get { return (bool)GetValue(IsLockedProperty); }
            set { SetValue(IsLockedProperty, value); }
        }

        /// <summary>
        /// 获取或设置中间冒号是否显示
        /// </summary>
        public Visibility ColonVisibility
        {
            get { return (Visibility)GetValue(ColonVisibilityProperty); }
            set { SetValue(ColonVisibilityProperty, value); }
        }

        #endregion

        /// <summary>
        /// Makes WPF look up the default style keyed by this type, which supplies the template
        /// whose named parts OnApplyTemplate looks for.
        /// </summary>
        static ClockNumInputControl()
        {
            //重写默认样式键
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ClockNumInputControl),
                new FrameworkPropertyMetadata(typeof(ClockNumInputControl)));
        }

        #region Overrides

        /// <summary>
        /// 重写模板绑定事件
        /// </summary>
        public override void OnApplyTemplate()
        {
            // GetTemplateChild with "as" yields null for an absent or mistyped part, and each
            // handler is attached only when its part was found.
            _numPopup = GetTemplateChild(NumPopupName) as Popup;
            _gridNumber = GetTemplateChild(GridNumberName) as Grid;
            if (_gridNumber != null)
            {
                _gridNumber.MouseLeftButtonUp += _gridNumber_MouseLeftButtonUp;
            }

            _key1Button = GetTemplateChild(Key1PartName) as Button;
            if (_key1Button != null)
            {
                _key1Button.Click += _keyButton_Click;
            }

            _key2Button = GetTemplateChild(Key2PartName) as Button;
            if (_key2Button != null)
            {
                _key2Button.Click += _keyButton_Click;
            }

            _key3Button = GetTemplateChild(Key3PartName) as Button;
            if (_key3Button != null)
            {
                _key3Button.Click += _keyButton_Click;
            }

            _key4Button = GetTemplateChild(Key4PartName) as Button;
            if (_key4Button != null)
            {
                _key4Button.Click += _keyButton_Click;
            }

            _key5Button = GetTemplateChild(Key5PartName) as Button;
            if (_key5Button != null)
            {
                _key5Button.Click += _keyButton_Click;
            }

            _key6Button = GetTemplateChild(Key6PartName) as Button;
            if (_key6Button != null)
            {
                _key6Button.Click += _keyButton_Click;
            }

            _key7Button = GetTemplateChild(Key7PartName) as Button;
            if (_key7Button != null)
            {
                _key7Button.Click += _keyButton_Click;
            }

            _key8Button = GetTemplateChild(Key8PartName) as Button;
            if (_key8Button != null)
            {
                _key8Button.Click += _keyButton_Click;
            }

            _key9Button = GetTemplateChild(Key9PartName) as Button;
            if (_key9Button != null)
            {
                _key9Button.Click += _keyButton_Click;
            }

            _key0Button = GetTemplateChild(Key0PartName) as Button;
            if (_key0Button != null)
            {
                _key0Button.Click += _keyButton_Click;
            }

            // Backspace has its own handler; it is not routed through the digit handler, which
            // would fail to parse a digit from it.
            _backButton = GetTemplateChild(BackPartName) as Button;
            if (_backButton != null)
            {
                _backButton.Click += _backButton_Click;
            }

            base.OnApplyTemplate();
        }

        #endregion

        #region Command

        private ICommand _okCommand;

        /// <summary>
        /// 获取OK按钮命令
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                // Created on first read and cached, so every binding to OkCommand gets the same
                // RelayCommand instance.
                return _okCommand ?? (_okCommand = new RelayCommand(OkCommand_Execute));
            }
        }

        #endregion

        #region Click Event

        /// <summary>
        /// 鼠标左键点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _gridNumber_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_numPopup != null)
            {
                // Clicks while the popup is already open are ignored, so _isReset is not re-armed
                // in the middle of an entry.
                if (!_numPopup.IsOpen)
                {
                    if (IsLocked) return;
                    // Arms replace mode: the next accepted or rejected digit clears this flag, and
                    // only an accepted one replaces SelectedNum outright.
                    _isReset = true;
                    _numPopup.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// 退格键点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _backButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsLocked) return;
            // Drops the last decimal digit by integer division, for example 47 becomes 4; a single
            // digit becomes 0. It leaves _isReset alone, so after backspace right after opening,
            // the next digit still replaces.
            if (SelectedNum >= 10)
            {
                SelectedNum = SelectedNum / 10;
            }
            else
            {
                SelectedNum = 0;
            }
        }

        /// <summary>
        /// 数字键点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _keyButton_Click(object sender, RoutedEventArgs e)
        {
            // The sender must be a Button whose Tag is a string that parses as an int; any other
            // click is ignored.
            var keyButton = sender as Button;
            if (keyButton == null) return;
            if (IsLocked) return;
            int keyInt;
            if (int.TryParse(keyButton.Tag as string, out keyInt))
            {
                // The first digit after opening replaces the value. The flag is cleared before the
                // MaxNum check, so with MaxNum 5, pressing 7 is ignored and the following digit is
                // appended to the old value instead.
                if (_isReset)
                {
                    _isReset = false;
                    if (keyInt > MaxNum) return;//超过最大值不处理
                    SelectedNum = keyInt;
                    return;
                }
                int tempSelectedNum;
                // Appends only to a single-digit value: 5 then 9 gives 59. Once the value has two
                // digits, further digits are dropped until backspace or reopening.
                if (SelectedNum < 10)
                {
                    //两位数处理
                    tempSelectedNum = (SelectedNum * 10) + keyInt;
                }
                else
                {
                    return;
                }
                // The check is made on the composed value: with MaxNum 23 and value 2, pressing 5
                // gives 25, which is rejected, and 2 stays.
                if (tempSelectedNum > MaxNum) return;//超过最大值不处理
                SelectedNum = tempSelectedNum;
            }
        }

        #endregion

        #region OkCommand

        /// <summary>
        /// OkCommand方法
        /// </summary>
        private void OkCommand_Execute()
        {
            // SelectedNum was already updated on each key press, so OK commits nothing and only
            // closes the keypad.
            if (_numPopup != null)
            {
                _numPopup.IsOpen = false;
            }
        }
        #endregion
    }
}
