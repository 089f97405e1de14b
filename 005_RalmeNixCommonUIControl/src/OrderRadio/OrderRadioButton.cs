/*
 * A RadioButton that holds a sort direction in OrderType and changes it on each click. In
 * two-state mode the value toggles between "DESC" and "ASC". Otherwise it steps from empty to
 * "DESC", to "ASC" and back to empty. Any non-empty OrderType also checks the button, and
 * unchecking clears it.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.CommonUIControl.OrderRadio
{
    public class OrderRadioButton : RadioButton
    {
        static OrderRadioButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OrderRadioButton), new FrameworkPropertyMetadata(typeof(OrderRadioButton)));

        }

        /// <summary>
        /// The change callback runs on every value change, including the ones OnClick and
        /// OnUnchecked make.
        /// </summary>
        public static readonly DependencyProperty OrderTypeProperty =
            DependencyProperty.Register("OrderType", typeof(string), typeof(OrderRadioButton),
            new PropertyMetadata(null, PropertyChangedCallback));


        /// <summary>
        /// IsTaskRecord is only stored here; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty IsTaskRecordProperty =
         DependencyProperty.Register("IsTaskRecord", typeof(bool), typeof(OrderRadioButton),
         new PropertyMetadata(false));

        /// <summary>
        /// 是否任务记录列表
        /// 任务列表用箭头切换
        /// 收藏或查询用点击方式切换
        /// </summary>
        public bool IsTaskRecord
        {
            get { return (bool)GetValue(IsTaskRecordProperty); }
            set { SetValue(IsTaskRecordProperty, value); }
        }

        public static readonly DependencyProperty Is2ClickStatusProperty =
        DependencyProperty.Register("Is2ClickStatus", typeof(bool), typeof(OrderRadioButton),
        new PropertyMetadata(false));

        /// <summary>
        /// 是否两态按钮
        /// </summary>
        public bool Is2ClickStatus
        {
            get { return (bool)GetValue(Is2ClickStatusProperty); }
            set { SetValue(Is2ClickStatusProperty, value); }
        }

        /// <summary>
        /// A non-empty value checks the button, so an order set from outside shows it as selected.
        /// An empty value leaves IsChecked as it is.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var radio = dependencyObject as OrderRadioButton;
            if (radio == null)
                return;
           
            //初始化的时候通知页面radiobutton的选中状态
            if (!string.IsNullOrEmpty(radio.OrderType))
                radio.IsChecked = true;

        }

        public string OrderType
        {
            get { return (string)GetValue(OrderTypeProperty); }
            set { SetValue(OrderTypeProperty, value); }
        }

        /// <summary>
        /// base.OnClick runs first, which checks this button; any sibling that becomes unchecked
        /// clears its own OrderType in OnUnchecked.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            if (Is2ClickStatus)
            {
                // Any value other than "DESC", including null or empty, becomes "DESC". A first
                // click therefore gives "DESC", then "ASC", then "DESC" again.
                if (OrderType == "DESC")
                    OrderType = "ASC";
                else
                    OrderType = "DESC";
            }
            else
            {
                // After "ASC" the value becomes empty, but the button stays checked, because the
                // callback only ever sets IsChecked to true.
                if (string.IsNullOrEmpty(OrderType))
                    OrderType = "DESC";
                else if (OrderType.Equals("DESC"))
                    OrderType = "ASC";
                else
                    OrderType = "";
            }
        }

        /// <summary>
        /// 清空排序状态
        /// </summary>
        /// <param name="e"></param>
        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);

            // When another button in the group is chosen, this one's order is cleared, so its next
            // click starts again at "DESC".
            OrderType = "";
        }

    }
}
