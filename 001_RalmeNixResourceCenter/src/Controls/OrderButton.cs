/*
 * A button whose OrderState steps through three sort states on each click: empty, then the string
 * EnumUtils gives for OrderMethod.MethodEnum.Desc, then the one for Asc, then empty again. Text is
 * a separate caption that can be bound.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceCenter.Controls
{
    /// <summary>
    /// 排序按钮
    /// </summary>
    public class OrderButton : Button
    {
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }
        /// <summary>
        /// Defaults to null, so the caption stays empty until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text",
                typeof(string),typeof(OrderButton),new PropertyMetadata(null));


        public string OrderState
        {
            get
            {
                return (string)GetValue(OrderStateProperty);
            }
            set
            {
                SetValue(OrderStateProperty, value);
            }
        }
        public static readonly DependencyProperty OrderStateProperty =
            DependencyProperty.Register("OrderState",
                typeof(string), typeof(OrderButton), new PropertyMetadata(""));//空:默认 DESC:降序 ASC:升序
        

        /// <summary>
        /// Points the default style key at this type, so the theme style written for OrderButton is
        /// applied instead of the plain Button style.
        /// </summary>
        static OrderButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(OrderButton),
                new FrameworkPropertyMetadata(typeof(OrderButton)));
        }

        protected override void OnClick()
        {
            // This runs before the state changes, so Click handlers and the bound Command still
            // see the state from before this click.
            base.OnClick();

            if (OrderState == EnumUtils.EnumToString(OrderMethod.MethodEnum.Desc))
            {
                OrderState = EnumUtils.EnumToString(OrderMethod.MethodEnum.Asc);
            }
            else if (OrderState == EnumUtils.EnumToString(OrderMethod.MethodEnum.Asc))
            {
                OrderState = "";
            }
            else
            {
                // Any value that matches neither Desc nor Asc, including the empty default, starts
                // the cycle at Desc.
                OrderState = EnumUtils.EnumToString(OrderMethod.MethodEnum.Desc);
            }
        }
    }
}
