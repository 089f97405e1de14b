/*
 * A button that cycles a sort-order string on each click: Desc, then Asc, then empty, then Desc
 * again.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.OrderRadio
{
    public class OrderButton : Button
    {
        static OrderButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(OrderButton), new FrameworkPropertyMetadata(typeof(OrderButton)));
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(OrderButton), new UIPropertyMetadata(null));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Starts empty, so the first click sets Desc.
        /// </summary>
        public static readonly DependencyProperty OrderStateProperty =
    DependencyProperty.Register("OrderState", typeof(string), typeof(OrderButton), new UIPropertyMetadata(""));

        public string OrderState
        {
            get { return (string)GetValue(OrderStateProperty); }
            set { SetValue(OrderStateProperty, value); }
        }

        protected override void OnClick()
        {
            // base.OnClick raises Click and runs any Command before the state changes, so those
            // handlers see the old OrderState. Any value other than the Desc or Asc strings,
            // including null, moves to Desc.
            base.OnClick();
            if (OrderState == EnumUtils.EnumToString(OrderMethod.MethodEnum.Desc))
                OrderState = EnumUtils.EnumToString(OrderMethod.MethodEnum.Asc);
            else if (OrderState == EnumUtils.EnumToString(OrderMethod.MethodEnum.Asc))
                OrderState = "";
            else
                OrderState = EnumUtils.EnumToString(OrderMethod.MethodEnum.Desc);
        }
    }
}
