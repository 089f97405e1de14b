/*
 * Implements an on-screen numeric keypad that builds an integer one digit at a time.
 * OnApplyTemplate looks up ten digit buttons and a backspace button by part name and attaches
 * click handlers. Each digit click reads its digit from the button's Tag and appends it to
 * SelectedNum, but only while the result stays within MaxNum. Backspace removes the last digit.
 * SelectedNum, MaxNum and OkCommand are dependency properties, so a template or view model can
 * bind to them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.LaunchMVVM.Command;

namespace RalmeNix.CustomControls.NumberInput
{
    /// <summary>
    /// Declares the named Button parts a template is expected to supply; any part that is absent is
    /// simply skipped when the template is applied.
    /// </summary>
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
    public class NumberInput : Control
    {
        /// <summary>
        /// These names must match the x:Name values of the buttons in the control template, or
        /// GetTemplateChild finds nothing.
        /// </summary>
        private const string Key1PartName = "key1";
        private const string Key2PartName = "key2";
        private const string Key3PartName = "key3";
        private const string Key4PartName = "key4";
        private const string Key5PartName = "key5";
        private const string Key6PartName = "key6";
        private const string Key7PartName = "key7";
        private const string Key8PartName = "key8";
        private const string Key9PartName = "key9";
        private const string Key0PartName = "key0";
        private const string BackPartName = "keyBackspace";

        /// <summary>
        /// References to the buttons found in the current template; all ten digit buttons share one
        /// click handler.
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
        private Button _backButton;

        /// <summary>
        /// 选择的最大数字
        /// </summary>
        public static readonly DependencyProperty MaxNumProperty = DependencyProperty.Register("MaxNum", typeof(int), typeof(NumberInput),
                new UIPropertyMetadata(0));

        /// <summary>
        /// 选择的最大数字
        /// </summary>
        public int MaxNum
        {
            // Upper bound checked before appending a digit; with the default of 0, pressing any
            // digit other than 0 is rejected, so the value stays 0.
            get { return (int)GetValue(MaxNumProperty); }
            set { SetValue(MaxNumProperty, value); }
        }



        /// <summary>
        /// 选中的数字
        /// </summary>
        public static readonly DependencyProperty SelectedNumProperty = DependencyProperty.Register("SelectedNum", typeof(int), typeof(NumberInput), new PropertyMetadata());

        /// <summary>
        /// 选中的数字
        /// </summary>
        public int SelectedNum
        {
            // Default is 0 because no default value is given for this int property; digit and
            // backspace clicks rewrite it through SetValue, so bound targets see each change.
            get { return (int)GetValue(SelectedNumProperty); }
            set { SetValue(SelectedNumProperty, value); }
        }

        /// <summary>
        /// 确定按钮命令
        /// </summary>
        public static readonly DependencyProperty OkCommandProperty = DependencyProperty.Register("OkCommand", 
            typeof(ICommand), typeof(NumberInput), new PropertyMetadata());

        /// <summary>
        /// 确定按钮命令
        /// </summary>
        public ICommand OkCommand
        {
            // Only stored here; nothing in this class executes it, so the template or a consumer
            // must bind and invoke it.
            get { return (ICommand)GetValue(OkCommandProperty); }
            set { SetValue(OkCommandProperty, value); }
        }

        static NumberInput()
        {
            // Makes WPF look up the implicit style keyed by the NumberInput type in theme
            // resources, which supplies the template and its named parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumberInput), new FrameworkPropertyMetadata(typeof(NumberInput)));
        }

        #region Commands
        private ICommand _keyDownCommand;
        public ICommand KeyDownCommand
        {
            get
            {
                // Created on first read and cached, so every binding receives the same command
                // instance.
                return _keyDownCommand ?? (_keyDownCommand = new RelayCommand<object>(KeyDownCommand_Execute));
            }
        }
        private ICommand _backCommand;
        public ICommand BackCommand
        {
            get
            {
                return _backCommand ?? (_backCommand = new RelayCommand<object>(BackCommand_Execute));
            }
        }
        #endregion

        #region Commands Methods

        private void KeyDownCommand_Execute(object obj)
        {
           
        }

        private void BackCommand_Execute(object obj)
        {
            
        }
        #endregion

        public override void OnApplyTemplate()
        {
            // The as-cast yields null both when the part is missing and when it is not a Button,
            // and the null check skips such parts.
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
            _backButton = GetTemplateChild(BackPartName) as Button;
            if (_backButton != null)
            {
                _backButton.Click += _backButton_Click;
            }
            // Base call runs after the handlers are wired.
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Integer division drops the last decimal digit, for example 123 becomes 12 and 7 becomes
        /// 0; any value under 10, including a negative one set by binding, becomes 0.
        /// </summary>
        void _backButton_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedNum >= 10)
            {
                SelectedNum /= 10;
            }
            else
            {
                SelectedNum = 0;
            }
        }

        private void _keyButton_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves all digit buttons, so the clicked button is identified through
            // sender.
            var keyBtn = sender as Button;
            if (keyBtn == null)
                return;
            int curNum;
            // The Tag must be a string holding the digit, such as "7"; a non-string Tag becomes
            // null through the as-cast, TryParse fails, and the click is ignored.
            if (!int.TryParse(keyBtn.Tag as string, out curNum)) 
                return;
            // Shifts the current value one place left and adds the digit: 12 with Tag "7" gives
            // 127. If MaxNum is 100, 127 exceeds it, and SelectedNum stays 12.
            var tempNum = SelectedNum * 10 + curNum;
            if (tempNum <= MaxNum)
            {
                SelectedNum = tempNum;
            }
        }
    }
}
