/*
 * A combo item with two control flags that AiSplitButton reads to decide where the item goes.
 * Changing either flag raises the bubbling PropertyChange routed event on the item, which the
 * split button uses to rebuild. The item's own Visibility is left for the split button to set.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 左侧按钮是主要的，右侧为下拉列表
    /// </summary>
    public class AiSpliteButtonItem : ComboBoxItem
    {
        /// <summary>
        /// Defaults to Visible. Changes go through VisibilityChangeCallBack, which forwards to
        /// ChangeCallBack, so both flags raise the same event.
        /// </summary>
        public static readonly DependencyProperty VisibilityControlProperty =
            DependencyProperty.Register("VisibilityControl", typeof(Visibility), typeof(AiSpliteButtonItem), 
            new PropertyMetadata(Visibility.Visible, VisibilityChangeCallBack));
        public static readonly DependencyProperty IsEnableControlProperty =
            DependencyProperty.Register("IsEnableControl", typeof(bool), typeof(AiSpliteButtonItem),
            new PropertyMetadata(true, ChangeCallBack));

        /// <summary>
        /// 监听对象改变的事件
        /// </summary>
        public static RoutedEvent PropertyChangeEvent;

        /// <summary>
        /// The routed event is registered once, in the static constructor, before any instance
        /// exists, so every item shares the same PropertyChangeEvent identifier.
        /// </summary>
        static AiSpliteButtonItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiSpliteButtonItem),
                new FrameworkPropertyMetadata(typeof(AiSpliteButtonItem)));
            //注册属性改变的事件
            PropertyChangeEvent = EventManager.RegisterRoutedEvent("PropertyChange", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(AiSpliteButtonItem));
        }

        /// <summary>
        /// 控制按钮是否可见
        /// </summary>
        public Visibility VisibilityControl
        {
            get { return (Visibility)GetValue(VisibilityControlProperty); }
            set { SetValue(VisibilityControlProperty, value); }
        }

        //添加改变时同时通知，因为会控制，会影响床体控件的属性
        private static void VisibilityChangeCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChangeCallBack(d, e);
        }
        //激活事件执行
        private static void ChangeCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property system calls this only when the effective value changes, so setting a
            // flag to its current value raises no event and causes no refresh.
            AiSpliteButtonItem dch = d as AiSpliteButtonItem;
            if (dch != null)
            {
                RoutedEventArgs args = new RoutedEventArgs(PropertyChangeEvent,d);
                dch.RaiseEvent(args);
            }
        }
        /// <summary>
        /// 控制按钮是否可按
        /// </summary>
        public bool IsEnableControl
        {
            get { return (bool)GetValue(IsEnableControlProperty); }
            set {SetValue(IsEnableControlProperty, value); }
        }
        /// <summary>
        /// 监听对象改变的事件
        /// </summary>
        public event RoutedEventHandler PropertyChange
        {
            // The CLR event maps onto AddHandler and RemoveHandler, which lets AiSplitButton use
            // -= and += on the routed event.
            add { AddHandler(PropertyChangeEvent, value); }
            remove { RemoveHandler(PropertyChangeEvent, value); }
        }
    }
}
