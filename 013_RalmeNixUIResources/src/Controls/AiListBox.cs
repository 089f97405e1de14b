/*
 * A ListBox whose rows are AiListBoxItem containers, coloured alternately from SingeColor and
 * DoubleColor as each container is prepared. ItemHeight, ItemMargin and TextWrapping are stored
 * values for its style to use. Setting AutoWordWrap turns the horizontal scroll bar off, and
 * OnItemsCountChanged is raised when items are added, removed or reset.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalmeNix.UIResources.Controls
{
    public class AiListBox : ListBox
    {
        #region SingerColor
        /// <summary>
        /// 单数行背景色
        /// </summary>
        public static readonly DependencyProperty SingeColorProperty = DependencyProperty.Register(
            "SingeColor", typeof(Brush), typeof(AiListBox));

        /// <summary>
        /// 单数行背景色
        /// </summary>
        public Brush SingeColor
        {
            get
            {
                return (Brush)GetValue(SingeColorProperty);
            }

            set
            {
                SetValue(SingeColorProperty, value);
            }
        }
        #endregion

        #region DoubleColor
        /// <summary>
        /// 双数行背景色
        /// </summary>
        public static readonly DependencyProperty DoubleColorProperty = DependencyProperty.Register(
            "DoubleColor", typeof(Brush), typeof(AiListBox));

        /// <summary>
        /// 双数行背景色
        /// </summary>
        public Brush DoubleColor
        {
            get
            {
                return (Brush)GetValue(DoubleColorProperty);
            }

            set
            {
                SetValue(DoubleColorProperty, value);
            }
        }
        #endregion

        #region ItemHeight
        /// <summary>
        /// 通知列表项数量发生变更
        /// </summary>
        public delegate void OnItemsCountChangedHandler();

        /// <summary>
        /// 元素高度
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register(
            "ItemHeight", typeof(double), typeof(AiListBox), new PropertyMetadata(double.NaN));

        /// <summary>
        /// 元素高度
        /// </summary>
        public double ItemHeight
        {
            get
            {
                return (double)GetValue(ItemHeightProperty);
            }

            set
            {
                SetValue(ItemHeightProperty, value);
            }
        }
        #endregion

        #region TextWrapping

        /// <summary>
        /// Wrapping of the items' text, for item templates to bind to.
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register(
            "TextWrapping", typeof(TextWrapping), typeof(AiListBox), new PropertyMetadata(TextWrapping.NoWrap));

        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }
        #endregion

        #region AutoWordWrap

        /// <summary>
        /// True gives the items the list's width instead of a horizontal scroll bar, so their text
        /// wraps at the list's edge.
        /// </summary>
        public static readonly DependencyProperty AutoWordWrapProperty = DependencyProperty.Register(
            "AutoWordWrap", typeof(bool), typeof(AiListBox), new PropertyMetadata(false, OnAutoWordWrapChanged));

        public bool AutoWordWrap
        {
            get { return (bool)GetValue(AutoWordWrapProperty); }
            set { SetValue(AutoWordWrapProperty, value); }
        }

        private static void OnAutoWordWrapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Sets the attached property on the list itself. True disables horizontal scrolling;
            // false sets Auto rather than clearing the value.
            ScrollViewer.SetHorizontalScrollBarVisibility(d, (bool)e.NewValue ? ScrollBarVisibility.Disabled : ScrollBarVisibility.Auto);
        }
        #endregion

        #region ItemMargin
        /// <summary>
        /// 元素间 的间距值
        /// </summary>
        public static readonly DependencyProperty ItemMarginProperty = DependencyProperty.Register(
            "ItemMargin", typeof(Thickness), typeof(AiListBox), new PropertyMetadata(new Thickness(0)));
        /// <summary>
        /// 元素间 的间距值
        /// </summary>
        public Thickness ItemMargin
        {
            get
            {
                return (Thickness)GetValue(ItemMarginProperty);
            }

            set
            {
                SetValue(ItemMarginProperty, value);
            }
        }
        #endregion

        static AiListBox()
        {
            // Points the default style key at this type, so its own style is used instead of
            // ListBox's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiListBox), new FrameworkPropertyMetadata(typeof(AiListBox)));
        }

        /// <summary>
        /// 通知列表需要列表元素数量发生改变，请订阅此事件
        /// </summary>
        public event OnItemsCountChangedHandler OnItemsCountChanged;
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // Base handling runs first, so subscribers see the updated Items.
            base.OnItemsChanged(e);
            // Replace and Move do not raise the event.
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove
                || e.Action == NotifyCollectionChangedAction.Reset)
            {
                if (OnItemsCountChanged != null)
                    OnItemsCountChanged();
            }
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // Background is set below as a local value, which outranks a Background from styles or
            // ItemContainerStyle.
            base.PrepareContainerForItemOverride(element, item);
            // The index is zero-based: rows 0, 2 and 4 get SingeColor, and rows 1, 3 and 5 get
            // DoubleColor. The colour comes from the container's index at the moment it is
            // prepared.
            int index = ItemContainerGenerator.IndexFromContainer(element);
            AiListBoxItem ele = element as AiListBoxItem;
            // Only AiListBoxItem containers are coloured.
            if (ele != null)
            {
                if (index % 2 == 0)
                {
                    ele.Background = this.SingeColor;
                }
                else
                {
                    ele.Background = this.DoubleColor;
                }
            }
        }

        
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Every item that is not already an AiListBoxItem is wrapped in a new one, which is
            // what lets the alternating colours apply.
            return new AiListBoxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // AiListBoxItem instances serve as their own containers; any other item, a plain
            // ListBoxItem included, gets wrapped.
            return (item is AiListBoxItem);
        }
    }
}
