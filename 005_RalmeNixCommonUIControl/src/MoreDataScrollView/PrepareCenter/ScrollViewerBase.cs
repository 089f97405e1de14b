/*
 * Extends the library scroll viewer with paging signals for MoreDataControl. A downward wheel turn
 * while already at the bottom raises the bubbling OnPageDown event, and each scroll change
 * recomputes IsVerticalToBottom, which a template can bind to show the load-more button. The
 * viewer also scrolls by one unit per mouse move while the left button is held near the top or
 * bottom edge, but only while the static IsDragLine flag is set. lastViewportHeight carries the
 * previous viewport height between scroll changes, so that a shrink caused by the button itself is
 * ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter
{
    public class ScrollViewerBase : AiScrollViewer
    {
        /// <summary>
        /// No default is given, so the value starts as default(Visibility), which is Visible, until
        /// OnScrollChanged sets it.
        /// </summary>
        public static readonly DependencyProperty IsVerticalToBottomProperty =
            DependencyProperty.Register("IsVerticalToBottom", typeof(Visibility), typeof(ScrollViewerBase));
        /// <summary>
        /// Expected height of the load-more button, 40 by default. OnScrollChanged treats a
        /// viewport shrink of this size as caused by the button appearing.
        /// </summary>
        public static readonly DependencyProperty BtnMoreDataHeighProperty =
            DependencyProperty.Register("BtnMoreDataHeigh", typeof(int), typeof(ScrollViewerBase), new PropertyMetadata(40));
        public Visibility IsVerticalToBottom
        {
            get { return (Visibility)GetValue(IsVerticalToBottomProperty); }
            set { SetValue(IsVerticalToBottomProperty, value); }
        }
        public int BtnMoreDataHeigh
        {
            get { return (int)GetValue(BtnMoreDataHeighProperty); }
            set { SetValue(BtnMoreDataHeighProperty, value); }
        }

        /// <summary>
        /// Bubbles, so ancestors can also handle it; the args carry null for both the old and the
        /// new value.
        /// </summary>
        public static readonly RoutedEvent OnPageDownEvent =
            EventManager.RegisterRoutedEvent("OnPageDown", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<ScrollViewerBase>), typeof(ScrollViewerBase));

        public event RoutedPropertyChangedEventHandler<ScrollViewerBase> OnPageDown
        {
            add { AddHandler(OnPageDownEvent, value); }
            remove { RemoveHandler(OnPageDownEvent, value); }
        }

        /// <summary>
        /// TaskPageTwo 消息页面是否允许滚动
        /// </summary>
        public static bool IsDragLine = false;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton != MouseButtonState.Pressed || !IsDragLine)
                return;
            // Example: with ActualHeight 300, a pointer at Y 290 is in the bottom 20-pixel band
            // and scrolls down one unit per move event, but only while VerticalOffset is below
            // 300. A pointer at Y 10 scrolls up only while the offset is above 20.
            var porint = e.GetPosition(this);
            if (porint.Y > ActualHeight - 20 && VerticalOffset < ActualHeight)
            {
                 
                ScrollToVerticalOffset(VerticalOffset + 1);
            }
            else if (porint.Y < 20 && VerticalOffset > 20)
            {
                  
                ScrollToVerticalOffset(VerticalOffset - 1);
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            // 用户滚轮向下看 并在页面底部 当滚动值大于50,主动触发OnPageDown
            if (IsVerticalScrollBarAtButtom && e.Delta < -50)
            {
                // One standard notch reports Delta -120, which passes the -50 test, so a single
                // notch toward the user at the bottom raises the event.
                RoutedPropertyChangedEventArgs<ScrollViewerBase> args = new RoutedPropertyChangedEventArgs<ScrollViewerBase>(null, null, OnPageDownEvent);
                this.RaiseEvent(args);
            }
            // Cleared after the base handler, which can mark the wheel event handled, so ancestors
            // still receive it.
            e.Handled = false;
        }

        /// <summary>
        /// Example: offset 700, viewport 300 and extent 1000.5 leave a gap of 0.5, which is under
        /// 1, so it reports bottom. An offset of 0 reports false even when all content fits, unless
        /// the vertical bar is Disabled or Hidden, in which case it always reports true.
        /// </summary>
        public Boolean IsVerticalScrollBarAtButtom
        {
            get
            {
                bool IsVerticalScrollBarAtButtom = false;
                double verticalOffset = VerticalOffset;
                double ViewportHeight = this.ViewportHeight;
                double ExtentHeight = this.ExtentHeight;
                // 当滚动条滚动距离不为0
                if (verticalOffset != 0)
                {
                    // 当滚动结束的数值与可视区域之和 小于(内容宽度+1的绝对值)  && 滚动高度不为0
                    if (Math.Abs((verticalOffset + ViewportHeight) - ExtentHeight) < 1)
                    {
                        IsVerticalScrollBarAtButtom = true;
                    }
                }
                if (base.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled || base.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)
                {
                    IsVerticalScrollBarAtButtom = true;
                }
                return IsVerticalScrollBarAtButtom;
            }
        }

        /// <summary>
        /// Starts at 0 and is updated after each change that gets past the button-height check.
        /// </summary>
        double lastViewportHeight = 0;
        protected override void OnScrollChanged(ScrollChangedEventArgs e)
        {
            base.OnScrollChanged(e);
            
            // Example: a last viewport of 500, a current one of 460 and BtnMoreDataHeigh 40 give
            // |500 - 460 - 40| = 0, so the change is taken as the button appearing. The new height
            // is stored and the visibility is left as it was.
            if (Math.Abs(lastViewportHeight-ViewportHeight- BtnMoreDataHeigh) < 1)
            {
                //the ViewportHeight changed when BtnMoreData's visibility changed 
                lastViewportHeight = ViewportHeight;
                return;
            }

            // Near-empty content hides the button.
            if (ExtentHeight <5)
            {
                //should not use ViewportHeight >= ExtentHeight
                //when the size was changed and this was the first time do this action
                //then the ScrollViewer will show and make the ViewportHeight decrease which will trigger this action again
                
                IsVerticalToBottom = Visibility.Collapsed;
            }
            else
            {
                
                //summary:用户没触发滚动条,但是页面内容大于可视区域,默认滚动条在中间 
                if (ViewportHeight > ExtentHeight)
                {
                    //用户可能加载了很多数据然后把窗口改小,导致显示下一页的ICON,应该让用户滚动下方的滚动条继续显示所以
                    if (VerticalScrollBarVisibility == ScrollBarVisibility.Visible)
                    {
                        IsVerticalToBottom = Visibility.Visible;
                    }
                        
                    else
                    {
                        IsVerticalToBottom = Visibility.Collapsed;

                    }
                }
                else
                {
                    // At the bottom, the button is shown only on a downward change from collapsed;
                    // a change at the bottom with no downward movement, such as a resize, leaves
                    // the state as it is.
                    if (IsVerticalScrollBarAtButtom)
                    {
                        //summary:滚动条在底部的时候 如果之前不是底部 且 滚动值大于0
                        if (IsVerticalToBottom == Visibility.Collapsed && e.VerticalChange > 0)
                        {
                            IsVerticalToBottom = Visibility.Visible;

                        }
                    }
                    else
                    {
                        // Leaving the bottom hides the button again.
                        IsVerticalToBottom = Visibility.Collapsed;

                    }
                }
                // Recorded only on this path, so the early return above and this line are the two
                // places that update the stored height.
                lastViewportHeight = ViewportHeight;
            }
        }
    }

}
