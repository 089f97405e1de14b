/*
 * Turns a ComboBox into a split button. The first item whose control flags say it is visible and
 * enabled lends its content to the template's "LeftBtn" border, and the other items stay in the
 * drop-down. OnApplyTemplate finds the template parts, subscribes to each item's PropertyChange
 * event and calls FlashControl. Later flag changes come back through cont_PropertyChange, which
 * reruns FlashControl on the dispatcher. _srcParent remembers which item lent its content, so the
 * content can be handed back before each rebuild. Items must be exactly AiSpliteButtonItem, and
 * any other type throws.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;
using MelroRex.LaunchUtils;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 会在右侧显示一个可以弹出下拉列表的按钮，为AiSpliteButtonItem替换
    /// </summary>
    [TemplatePart(Name = "LeftBtn", Type = typeof(Border))]
    [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
    public class AiSplitButton : ComboBox
    {
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(AiSplitButton),
            new PropertyMetadata(new CornerRadius(0)));
        public static readonly DependencyProperty RightToggleBtnWidthProperty =
            DependencyProperty.Register("RightToggleBtnWidth", typeof(double), typeof(AiSplitButton), 
            new PropertyMetadata(0.0));
        /// <summary>
        /// This is an outside gate. FlashControl sets RightToggleBtnIsEnabled to true only while
        /// this is also true.
        /// </summary>
        public static readonly DependencyProperty RightToggleBtnIsEnabledControlProperty =
            DependencyProperty.Register("RightToggleBtnIsEnabledControl", typeof(bool), typeof(AiSplitButton),
            new PropertyMetadata(true));
        /// <summary>
        /// This is computed output. FlashControl resets it to false on each refresh, so a value set
        /// from outside lasts only until the next refresh.
        /// </summary>
        public static readonly DependencyProperty RightToggleBtnIsEnabledProperty =
            DependencyProperty.Register("RightToggleBtnIsEnabled", typeof(bool), typeof(AiSplitButton),
            new PropertyMetadata(true));
       
        private const string ContentTemplatePartName = "LeftBtn";
        private Border _content;
        private const string PopupTemplatePartName = "PART_Popup";
        private Popup _popup;
        
        static AiSplitButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiSplitButton),
                new FrameworkPropertyMetadata(typeof(AiSplitButton)));
        }
        #region 控件属性
       
        /// <summary>
        /// 外部边框圆角
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// 最右侧可开关按钮的宽度
        /// </summary>
        public double RightToggleBtnWidth
        {
            get { return (double)GetValue(RightToggleBtnWidthProperty); }
            set { SetValue(RightToggleBtnWidthProperty, value); }
        }

        /// <summary>
        /// 最右侧可开关按钮是否有效(由外部控制)
        /// </summary>
        public bool RightToggleBtnIsEnabledControl
        {
            get { return (bool)GetValue(RightToggleBtnIsEnabledControlProperty); }
            set { SetValue(RightToggleBtnIsEnabledControlProperty, value); }
        }

        /// <summary>
        /// 最右侧可开关按钮是否有效
        /// </summary>
        public bool RightToggleBtnIsEnabled
        {
            get { return (bool)GetValue(RightToggleBtnIsEnabledProperty); }
            set { SetValue(RightToggleBtnIsEnabledProperty, value); }
        }

        #endregion
        #region RefreshMonitor 刷新监听
        /// <summary>
        /// 为RefreshMonitor指定绑定源类型
        /// <summary>
        public static readonly DependencyProperty RefreshMonitorProperty =
            DependencyProperty.Register("RefreshMonitor", typeof(bool),
            typeof(AiSplitButton), new PropertyMetadata(false, RefreshMonitorCallBack));

        /// <summary>
        /// The callback is empty, so toggling RefreshMonitor does not by itself rerun FlashControl.
        /// </summary>
        private static void RefreshMonitorCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// RefreshMonitor属性用于刷新监听，防止集合内容改变无法监听
        /// </summary>
        public bool RefreshMonitor
        {
            get { return (bool)GetValue(RefreshMonitorProperty); }
            set { SetValue(RefreshMonitorProperty, value); }
        }
        #endregion
        #region LeftButtonStyle 左边默认样式
        /// <summary>
        /// 为LeftButtonStyle指定绑定源类型
        /// <summary>
        public static readonly DependencyProperty LeftButtonStyleProperty =
            DependencyProperty.Register("LeftButtonStyle", typeof(Style),
            typeof(AiSplitButton), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// LeftButtonStyle
        /// </summary>
        public Style LeftButtonStyle
        {
            get { return (Style)GetValue(LeftButtonStyleProperty); }
            set { SetValue(LeftButtonStyleProperty, value); }
        }
        #endregion
        #region PopupPlacement Popup弹出的位置
        /// <summary>
        /// 为PopupPlacement指定绑定源类型
        /// <summary>
        public static readonly DependencyProperty PopupPlacementProperty =
            DependencyProperty.Register("PopupPlacement", typeof(PlacementMode)
            , typeof(AiSplitButton), new FrameworkPropertyMetadata(
            (PlacementMode.Top)));

        /// <summary>
        /// PopupPlacement
        /// </summary>
        public PlacementMode PopupPlacement
        {
            get
            {
                // If the stored value is not a PlacementMode, the getter falls back to Top, which
                // is also the registered default.
                object o = (GetValue(PopupPlacementProperty));
                return o is PlacementMode ? (PlacementMode)o : PlacementMode.Top;

            }
            set { SetValue(PopupPlacementProperty, value); }
        }

        #endregion
        #region ItemButtonStyle 右边列表的样式
        /// <summary>
        /// 为ItemButtonStyle指定绑定源类型
        /// <summary>
        public static readonly DependencyProperty ItemButtonStyleProperty =
            DependencyProperty.Register("ItemButtonStyle", typeof(Style),
            typeof(AiSplitButton), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// ItemButtonStyle
        /// </summary>
        public Style ItemButtonStyle
        {
            get { return (Style)GetValue(ItemButtonStyleProperty); }
            set { SetValue(ItemButtonStyleProperty, value); }
        }
        #endregion

        /// <summary>
        /// Holds the item whose Content currently sits in the left border, or null if no item has
        /// lent one. While it is set, that item's Content is null and its Visibility is Collapsed.
        /// </summary>
        private AiSpliteButtonItem _srcParent = null;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // On re-templating, the old border still holds the borrowed element. It is handed back
            // before _content is replaced, because FlashControl would otherwise read the new
            // border's empty Child and the element would stay parented to the discarded border.
            if (_content != null && _srcParent != null)
            {
                var oldEle = _content.Child as FrameworkElement;
                _content.Child = null;
                _srcParent.Content = oldEle;
                _srcParent.Visibility = _srcParent.VisibilityControl;
                _srcParent = null;
            }
            _content = this.GetTemplateChild(ContentTemplatePartName) as Border;
            _popup = this.GetTemplateChild(PopupTemplatePartName) as Popup;
            if (_popup != null)
            {
                // Any left-button release inside the popup leads to the drop-down closing.
                _popup.PreviewMouseLeftButtonUp += Popup_MouseLeftButtonUp;
            }

            // The check compares exact types, so a subclass of AiSpliteButtonItem also throws.
            foreach (var item in this.Items)
            {
                //只能是AiSpliteButtonItem
                if (item.GetType() != typeof(AiSpliteButtonItem))
                {
                    throw new Exception("AiSpliteButton的子控件只能是AiSpliteButtonItem类型");
                }

                AiSpliteButtonItem aiItem = item as AiSpliteButtonItem;
                if (aiItem != null)
                {
                    //每次都先移除再绑定
                    aiItem.PropertyChange -= cont_PropertyChange;
                    // Removing first keeps exactly one subscription per item even when the
                    // template is applied more than once. Without it, one flag change would queue
                    // several refreshes.
                    aiItem.PropertyChange += cont_PropertyChange;
                }
            }

            //刷新控件
            FlashControl();
        }

        /// <summary>
        /// Because this handler re-subscribes every current item after refreshing, an item added
        /// after the template was applied starts being watched once any other item's flags change.
        /// </summary>
        private void cont_PropertyChange(object sender, RoutedEventArgs e)
        {
            // Each flag change queues its own full rebuild, so setting both flags on an item
            // causes two refreshes that end in the same state. An exception for a wrong item type
            // is thrown inside the queued work, not where the flag was set.
            DispatcherUtils.BeginInvoke(() =>
            {
                //刷新期间先解除监听，刷新后再重新绑定
                foreach (var item in this.Items)
                {
                    //只能是AiSpliteButtonItem
                    if (item.GetType() != typeof(AiSpliteButtonItem))
                    {
                        throw new Exception("AiSpliteButton的子控件只能是AiSpliteButtonItem类型");
                    }

                    AiSpliteButtonItem aiItem = item as AiSpliteButtonItem;
                    if (aiItem != null)
                    {
                        //解除监听
                        aiItem.PropertyChange -= cont_PropertyChange;

                    }
                }
                //刷新控件
                FlashControl();

                foreach (var item in this.Items)
                {
                    //只能是AiSpliteButtonItem
                    if (item.GetType() != typeof(AiSpliteButtonItem))
                    {
                        throw new Exception("AiSpliteButton的子控件只能是AiSpliteButtonItem类型");
                    }

                    AiSpliteButtonItem aiItem = item as AiSpliteButtonItem;
                    if (aiItem != null)
                    {
                        //重新绑定监听
                        aiItem.PropertyChange += cont_PropertyChange;

                    }
                }
            });
        }

        //刷新控件
        private void FlashControl()
        {
            // Until the template has supplied the LeftBtn border, nothing changes and every item
            // keeps its own content.
            if (_content != null)
            {
                //刷新按钮是否可以按下
                RightToggleBtnIsEnabled = false;

                //刷新原本的第一个控件
                bool first = false;
                // The borrowed content goes back to its item before the search starts, so every
                // item begins with its own Content.
                if (_srcParent != null)
                {
                    var ele = _content.Child as FrameworkElement;
                    _content.Child = null;
                    _srcParent.Content = ele;
                    _srcParent.Visibility = _srcParent.VisibilityControl;
                    _srcParent = null;
                }

                // Example with items A (collapsed), B (visible and enabled) and C (visible but
                // disabled). A gets the list style and stays collapsed. B's content moves to the
                // left border and B is hidden in the list. C is styled and shown but leaves the
                // toggle disabled. The result is that the control is visible, the left side shows
                // B, and the toggle is off.
                foreach (var item in this.Items)
                {
                    //只能是AiSpliteButtonItem
                    if (item.GetType() != typeof(AiSpliteButtonItem))
                    {
                        throw new Exception("AiSpliteButton的子控件只能是AiSpliteButtonItem类型");
                    }

                    AiSpliteButtonItem aiItem = item as AiSpliteButtonItem;
                    if (aiItem == null)
                    {
                        continue;
                    }
                    //控件属性Visibility可以实际控制是否显示

                    //找第一个可显示且可按的Button，放到左侧
                    if (!first)
                    {
                        if (aiItem.VisibilityControl == Visibility.Visible
                            && aiItem.IsEnableControl == true)
                        {
                            // Content must be a FrameworkElement. It is cleared from the item
                            // before it becomes the border's Child, because an element can have
                            // only one logical parent.
                            var ele = aiItem.Content as FrameworkElement;
                            ele.Style = this.LeftButtonStyle;
                            _srcParent = aiItem;
                            aiItem.Content = null;
                            _content.Child = ele;
                            // Hides the lender in the drop-down so its button does not appear
                            // twice. Its Visibility comes back from VisibilityControl when the
                            // content is returned.
                            aiItem.Visibility = Visibility.Collapsed;
                            first = true;
                        }
                        //以防所有控件都不可显示
                        else
                        {
                            (aiItem.Content as FrameworkElement).Style = this.ItemButtonStyle;
                            aiItem.Visibility = aiItem.VisibilityControl;

                            //其他可以开启按钮是否可有效
                            if (aiItem.VisibilityControl == Visibility.Visible
                            && aiItem.IsEnableControl == true && RightToggleBtnIsEnabledControl == true)
                            {
                                RightToggleBtnIsEnabled = true;
                            }
                        }
                        // Items before the left pick are handled only in the branch above and
                        // never reach the code below.
                        continue;
                    }
                    
                    //赋值样式
                    (aiItem.Content as FrameworkElement).Style = this.ItemButtonStyle;
                    aiItem.Visibility = aiItem.VisibilityControl;
                    

                    //其他可以开启按钮是否可有效
                    if (aiItem.VisibilityControl == Visibility.Visible
                    && aiItem.IsEnableControl == true && RightToggleBtnIsEnabledControl == true)
                    {
                        RightToggleBtnIsEnabled = true;
                    }
                }

                //如果第一个按钮都找不到，不可有显示
                if (_srcParent == null)
                {
                    this.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.Visibility = Visibility.Visible;
                }
            }

        }

        private void Popup_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //需要异步调用，若直接隐藏被执行的话，阻塞整个窗体
            DispatcherUtils.BeginInvoke(() =>
            {
                // Closing is queued rather than done inside the preview handler, so the click
                // finishes its own handling inside the popup first.
                this.IsDropDownOpen = false;
            });
        }
    }
}
