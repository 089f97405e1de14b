using System.Windows;
using System.Windows.Controls;

namespace DateTimePickerControl
{
    /// <summary>
    /// 数字输入控件: InputNum holds the typed text; every change of it, typed or set from code,
    /// raises InputChange.
    /// </summary>
    public partial class NumInputControl : UserControl
    {
        public static readonly DependencyProperty InputNumProperty = DependencyProperty.Register(
            "InputNum", typeof(string), typeof(NumInputControl), new PropertyMetadata("0", InputNumChanged));

        public string InputNum
        {
            get { return (string)GetValue(InputNumProperty); }
            set { SetValue(InputNumProperty, value); }
        }

        public static readonly RoutedEvent InputChangeEvent = EventManager.RegisterRoutedEvent(
            "InputChange", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NumInputControl));

        public event RoutedEventHandler InputChange
        {
            add { AddHandler(InputChangeEvent, value); }
            remove { RemoveHandler(InputChangeEvent, value); }
        }

        public NumInputControl()
        {
            InitializeComponent();
            NumTextBox.Text = InputNum;
        }

        private static void InputNumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (NumInputControl)d;
            if (ctrl.NumTextBox.Text != (string)e.NewValue)
            {
                ctrl.NumTextBox.Text = (string)e.NewValue;
            }
            ctrl.RaiseEvent(new RoutedEventArgs(InputChangeEvent));
        }

        private void NumTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // SetCurrentValue keeps a binding set on InputNum in place.
            SetCurrentValue(InputNumProperty, NumTextBox.Text);
        }
    }
}
