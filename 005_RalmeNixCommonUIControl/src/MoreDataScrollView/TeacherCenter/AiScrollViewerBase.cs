/*
 * Extends the touch scroll viewer with auto-scroll while dragging, a bubbling OnPageDown routed
 * event and an IsVerticalToBottom flag. OnPageDown is raised when the wheel turns down while the
 * content is already at its bottom. OnScrollChanged keeps IsVerticalToBottom in step with the
 * view's position and size. Auto-scroll happens while the shared static IsDragLine is true and the
 * left button is held: moving near the top or bottom edge scrolls by one unit. AiMoreDataControl
 * subscribes to OnPageDown to load its next page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.MoreDataScrollView.TeacherCenter
{
    public class AiScrollViewerBase : AiScrollViewerTouch
    {
        /// <summary>
        /// No default is given, so it starts as Visibility.Visible, the enum's zero value.
        /// </summary>
        public static readonly DependencyProperty IsVerticalToBottomProperty =
            DependencyProperty.Register("IsVerticalToBottom", typeof(Visibility), typeof(AiScrollViewerBase));

        public Visibility IsVerticalToBottom
        {
            get { return (Visibility)GetValue(IsVerticalToBottomProperty); }
            set { SetValue(IsVerticalToBottomProperty, value); }
        }

        /// <summary>
        /// Bubbles so that ancestors such as AiMoreDataControl can handle it. Old and new values in
        /// the arguments are always null.
        /// </summary>
        public static readonly RoutedEvent OnPageDownEvent =
            EventManager.RegisterRoutedEvent("OnPageDown", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<AiScrollViewerBase>), typeof(AiScrollViewerBase));

        public event RoutedPropertyChangedEventHandler<AiScrollViewerBase> OnPageDown
        {
            add { AddHandler(OnPageDownEvent, value); }
            remove { RemoveHandler(OnPageDownEvent, value); }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            //如果是拖动线 AiDragLine
            if (e.LeftButton != MouseButtonState.Pressed || !IsDragLine)
            {
                
            }
            else
            {
                var p = e.GetPosition(this);
                // Each mouse-move event within 20 units of the bottom edge scrolls down by one
                // unit. Near the top edge it scrolls up only while the offset exceeds 20.
                if (p.Y > (this.ActualHeight - 20) && this.VerticalOffset < this.ActualHeight)
                {
                    //鼠标 在 底部，down
                    this.ScrollToVerticalOffset(this.VerticalOffset + 1);
                }
                else if (p.Y < 20 && (this.VerticalOffset > 20))
                {
                    //鼠标 在 顶端，up
                    this.ScrollToVerticalOffset(this.VerticalOffset - 1);
                }
            }
           
           
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            // A negative Delta means the wheel turned toward the user. One standard notch of -120
            // passes the -50 threshold, while smaller moves do not.
            if (IsVerticalScrollBarAtButtom && e.Delta < -50)
            {
                RoutedPropertyChangedEventArgs<AiScrollViewerBase> args =
                    new RoutedPropertyChangedEventArgs<AiScrollViewerBase>(null, null, OnPageDownEvent);
                this.RaiseEvent(args);
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance; setting it affects all of these scroll
        /// viewers at once.
        /// </summary>
        public static bool IsDragLine = false;

        public bool IsVerticalScrollBarAtButtom
        {
            get
            {
                bool isAtButtom = false;
                double offset = this.VerticalOffset;
                double height = this.ViewportHeight;
                double extentHeight = this.ExtentHeight;
                // At offset 0 the result stays false unless the scroll bar is Disabled or Hidden.
                if (offset == 0)
                {
                    //1）没有竖直滚动条的情况
                }
                else
                {
                    //2）有竖直滚动条的情况
                    if (Math.Abs(offset + height - extentHeight) < 1)
                    {
                        isAtButtom = true;
                    }
                }
                //3)ScrollViewer的高度要比内容的高度高
                //that is, this.ViewportHeight > this.ExtentHeight
                if (VerticalScrollBarVisibility == ScrollBarVisibility.Disabled ||
                    VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)
                {
                    // This check runs last, so a Disabled or Hidden bar reports the bottom
                    // whatever the offset is.
                    isAtButtom = true;
                }

                return isAtButtom;
            }
        }
        public bool IsVerticalScrollBarAtTop
        {
            get
            {
                // Offsets below one unit count as the top.
                bool isAtButtom = this.VerticalOffset < 1;
                return isAtButtom;
            }
        }

        private double lastViewportHeight = 0;
        /// <summary>
        /// Starts at 1. The first-time branch in OnScrollChanged increments it, so that branch runs
        /// at most once per instance.
        /// </summary>
        private int oneTimes = 1;
        protected override void OnScrollChanged(ScrollChangedEventArgs e)
        {
            base.OnScrollChanged(e);
            //下拉菜单的问题，看不见
            if (Math.Abs(lastViewportHeight - this.ViewportHeight - 54) < 1)
            {
                //滚动条向上移动了
                if (this.ViewportHeight < this.ExtentHeight && oneTimes == 1)
                {
                    oneTimes++;
                    IsVerticalToBottom = Visibility.Collapsed;
                }

                lastViewportHeight = this.ViewportHeight;
                return;
            }
            // An extent below one unit means there is nothing to scroll.
            if (this.ExtentHeight < 1)
            {
                //没有滚动条
                IsVerticalToBottom = Visibility.Collapsed;
            }
            else
            {
                // Content fits inside the viewport, so the flag is set and the view is pinned to
                // the bottom.
                if (this.ViewportHeight > this.ExtentHeight)//这种情况是，没有垂直方向上的滚动条
                {
                    IsVerticalToBottom = Visibility.Visible;
                    this.ScrollToBottom();
                }
                else//在ScrollViewer的高度内正好显示了
                {
                    //上次在buttom上面现在还是可能不在buttom
                    //如果cmb等一下子全部展开导致ExtentHeight变大
                    //ViewportHeight不变的话，也在Buttom上
                    if (IsVerticalScrollBarAtButtom)
                    {
                        // Only a downward change while the flag is collapsed sets it and snaps to
                        // the bottom. This keeps repeated events at the bottom from scrolling
                        // again.
                        if (IsVerticalToBottom == Visibility.Collapsed && e.VerticalChange > 0)//down
                        {
                            IsVerticalToBottom = Visibility.Visible;
                            this.ScrollToBottom();
                        }
                    }
                    else
                    {
                        IsVerticalToBottom = Visibility.Collapsed;
                    }
                }
                // Recorded for the 54-unit comparison on the next change.
                lastViewportHeight = this.ViewportHeight;
            }
        }



    }
}
