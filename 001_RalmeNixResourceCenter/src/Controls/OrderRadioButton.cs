/*
 * A radio button that also carries a sort direction in OrderType, cycling from empty to "DESC" to
 * "ASC" and back to empty on each click. A direction that is not empty checks the button, and
 * losing the check clears the direction, so an unchecked button does not keep one.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.ResourceCenter.Controls
{
    /// <summary>
    /// 排序复选按钮
    /// </summary>
    public class OrderRadioButton : RadioButton
    {
        //排序类型
        public string OrderType
        {
            get
            {
                return (string)GetValue(OrderTypeProperty);
            }
            set
            {
                SetValue(OrderTypeProperty, value);
            }
        }
        public static readonly DependencyProperty OrderTypeProperty =
            DependencyProperty.Register("OrderType",
                typeof(string), typeof(OrderRadioButton), new PropertyMetadata(null, PropertyChangedCallback));

        static OrderRadioButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(OrderRadioButton),
                new FrameworkPropertyMetadata(typeof(OrderRadioButton)));
        }

        /// <summary>
        /// Runs only when OrderType actually changes. Setting it to empty does not uncheck the
        /// button, so after the third click the button stays checked with no direction.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var radioButton = dependencyObject as OrderRadioButton;
            if (radioButton == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(radioButton.OrderType))
            {
                radioButton.IsChecked = true;
            }
        }


        protected override void OnClick()
        {
            // RadioButton's own click handling checks the button before the direction below
            // changes.
            base.OnClick();
            // Null or empty goes to "DESC". Any value other than "DESC" (normally "ASC") falls to
            // the last branch and resets to empty.
            if (string.IsNullOrEmpty(OrderType))
            {
                //第一次点击时，当前状态为""，设置为btnDescended，显示为降序
                OrderType = "DESC";
            }
            else if (OrderType.Equals("DESC"))
            {
                //第二次时，当前状态为"DESC",将设置为ASC,显示为升序
                OrderType = "ASC";
            }
            else
            {
                //第三次时，当前状态为"ASC"，设置为"",则不排序了
                OrderType = "";
            }
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            // Fires when another button in the same group is checked or IsChecked is set to false,
            // so the direction left behind is dropped.
            base.OnUnchecked(e);

            OrderType = "";
        }
    }
}
