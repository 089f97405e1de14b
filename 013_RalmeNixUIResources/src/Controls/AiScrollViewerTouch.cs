/*
 * Turns left-button drags anywhere in the content into scrolling, like a touch swipe. A press
 * records the start point and both offsets, then starts a 150 ms one-shot timer. Moves made before
 * the timer fires release capture and scroll nothing; later moves scroll by the distance dragged
 * and capture the mouse. Presses on the scroll bars or inside a nested AiScrollViewerTouch are
 * left alone, and releasing the button or leaving the control drops capture. DisabledScroll from
 * the base class switches all of this off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Timers;


namespace RalmeNix.UIResources.Controls
{
    public class AiScrollViewerTouch : AiScrollViewer
    {
        static AiScrollViewerTouch()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiScrollViewerTouch), new FrameworkPropertyMetadata(typeof(AiScrollViewerTouch)));
        }

        public bool CanTouch
        {
            get
            {
                return (bool)GetValue(CanTouchProperty);
            }
            set
            {
                SetValue(CanTouchProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true. When it is false, a press releases any capture and is passed on
        /// unhandled.
        /// </summary>
        public static readonly DependencyProperty CanTouchProperty =
            DependencyProperty.Register("CanTouch", typeof(bool), typeof(AiScrollViewerTouch), new PropertyMetadata(true));

        /// <summary>
        /// The time in milliseconds the button must be held before moves start dragging the
        /// content.
        /// </summary>
        const int ElapsedTime = 150;

        private System.Windows.Point basePoint = new System.Windows.Point(0, 0);
        private System.Windows.Point movePoint = new System.Windows.Point(0, 0);
        /// <summary>
        /// Set when a move arrives after the hold delay; read on button up to decide whether the
        /// release is marked handled.
        /// </summary>
        private bool isMouseMove = true;

        /// <summary>
        /// A one-shot timer (AutoReset is false): it raises Elapsed once per Start, and Stop on
        /// button up cancels a tick that has not fired yet.
        /// </summary>
        private readonly Timer _mouseDownTimer;
        private bool _isMouseDown;

        /// <summary>
        /// The offsets at the moment of the press. A drag scrolls relative to these, not to the
        /// current offset.
        /// </summary>
        private double oriVerVOffset;
        private double oriHorOffset;
        /// <summary>
        /// Records whether the last CaptureMouse call during a drag succeeded; every release path
        /// clears it.
        /// </summary>
        private bool isScrollCaptured;
        private ScrollBar verScrollBar;
        private ScrollBar horScrollBar;

        /// <summary>
        /// The handlers use Preview events so the drag is seen before child elements handle the
        /// mouse.
        /// </summary>
        public AiScrollViewerTouch()
        {
            this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(scrollViewer_PreviewMouseLeftButtonDown);
            this.PreviewMouseMove += new MouseEventHandler(scrollViewer_PreviewMouseMove);
            this.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(scrollViewer_PreviewMouseLeftButtonUp);
            this.MouseLeave += ScrollViewerTouch_MouseLeave;

            _mouseDownTimer = new Timer(ElapsedTime)
            {
                AutoReset = false
            };
            _mouseDownTimer.Elapsed += _mouseDownTimer_Elapsed;
        }

        void _mouseDownTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _isMouseDown = true;
        }

        /// <summary>
        /// Leaving the control ends drag capture; _isMouseDown keeps its value until the button is
        /// released.
        /// </summary>
        void ScrollViewerTouch_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ReleaseMouseCapture();
            this.isScrollCaptured = false;
        }

        /// <summary>
        /// Finds the template's named scroll bars by walking the visual tree. The horizontal bar is
        /// looked up only after a vertical one is found, and existing references are kept when a
        /// search finds nothing.
        /// </summary>
        private void GetScrollBar()
        {
            var vlist = this.GetChildObjects<ScrollBar>("PART_VerticalScrollBar");
            var hlist = this.GetChildObjects<ScrollBar>("PART_HorizontalScrollBar");
            if (vlist == null)
            {
                return;
            }
            if (vlist.Count < 1)
            {
                return;
            }
            verScrollBar = vlist[0];

            if (hlist == null)
            {
                return;
            }
            if (hlist.Count < 1)
            {
                return;
            }
            horScrollBar = hlist[0];
        }

        /// <summary>
        /// basePoint is relative to the vertical scroll bar, so an X between 0 and the bar's width
        /// means the press lies in the bar's column. A Y beyond ActualHeight minus the horizontal
        /// bar's height, such as 300 - 17 = 283, counts as being on the horizontal bar.
        /// </summary>
        private bool IsOnScrollBar()
        {
            if (this.verScrollBar == null)
            {
                return false;
            }
            if (basePoint.X > 0 && basePoint.X < this.verScrollBar.ActualWidth)
            {
                return true;
            }

            if (this.horScrollBar == null)
            {
                return false;
            }
            if (basePoint.Y > this.ActualHeight - this.horScrollBar.ActualHeight)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches depth-first under ui for an element of type T whose bounds contain p. p is in
        /// this control's coordinates and is translated into each candidate's space; ui itself is
        /// not tested.
        /// </summary>
        private bool CheckHiteOnChild<T>(DependencyObject ui, Point p) where T : FrameworkElement
        {
            if (VisualTreeHelper.GetChildrenCount(ui) > 0)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(ui); i++)
                {
                    var o = VisualTreeHelper.GetChild(ui, i);
                    if (o != null)
                    {
                        if (o is T)
                        {
                            var t = (T)o;
                            var p1 = TranslatePoint(p, t);
                            if (p1.X >= 0 && p1.Y >= 0 && p1.X <= t.ActualWidth && p1.Y <= t.ActualHeight)
                            {
                                return true;
                            }
                        }
                        if (CheckHiteOnChild<T>(o, p))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public void scrollViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.DisabledScroll)
            {
                return;
            }
            if (!this.CanTouch)
            {
                this.ReleaseMouseCapture();
                this.isScrollCaptured = false;
                e.Handled = false;
                return;
            }
            // A press over a nested AiScrollViewerTouch is left to that inner viewer, so the outer
            // one neither starts its timer nor records a baseline.
            if (CheckHiteOnChild<AiScrollViewerTouch>(this, e.GetPosition(this)))
            {
                return;
            }
            _mouseDownTimer.Start();

            // The scroll bars are located again on each press, so a re-applied template is picked
            // up before positions are measured against verScrollBar.
            this.GetScrollBar();
            basePoint = e.MouseDevice.GetPosition(verScrollBar);
            movePoint = e.MouseDevice.GetPosition(verScrollBar);
            oriVerVOffset = this.VerticalOffset;
            oriHorOffset = this.HorizontalOffset;
            // A press on a scroll bar gives up capture and sets IsScrolling, so the bar's own
            // dragging works.
            if (this.IsOnScrollBar())
            {
                this.ReleaseMouseCapture();
                this.isScrollCaptured = false;
                this.IsScrolling = true;
                return;
            }
        }

        public void scrollViewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (this.DisabledScroll)
            {
                return;
            }
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                this.ReleaseMouseCapture();
                this.isScrollCaptured = false;
                return;
            }
            if (this.IsOnScrollBar())
            {
                this.ReleaseMouseCapture();
                this.isScrollCaptured = false;
                return;
            }
            // The content follows the pointer: dragging down 40 px from offset 100 requests offset
            // 60.
            movePoint = e.MouseDevice.GetPosition(verScrollBar);
            var swipingDistance = movePoint.Y - basePoint.Y; //下滑为负，上滑为正
            var swipingDistanceH = movePoint.X - basePoint.X;

            // Before the timer fires, moves count as ordinary mouse use, so nothing scrolls and
            // capture is released.
            if (_isMouseDown)
            {
                isMouseMove = true;
                this.ScrollToVerticalOffset(oriVerVOffset - swipingDistance);
                this.ScrollToHorizontalOffset(oriHorOffset - swipingDistanceH);
                e.Handled = true;
                // Capture keeps the moves coming to this control even if the pointer leaves it
                // during a drag.
                this.isScrollCaptured = this.CaptureMouse();
            }
            else
            {
                isMouseMove = false;
                this.ReleaseMouseCapture();
                this.isScrollCaptured = false;
            }
        }

        public void scrollViewer_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.DisabledScroll)
            {
                return;
            }

            _isMouseDown = false;
            _mouseDownTimer.Stop();
            // Returns early and marks the event handled only when the args still report the left
            // button pressed, this control holds no capture, and CanTouch is true.
            if (e.LeftButton == MouseButtonState.Pressed && !this.IsMouseCaptured && CanTouch)
            {
                this.isMouseMove = false;
                e.Handled = true;
                return;
            }
            // After a drag that held capture, the release is marked handled so children do not
            // treat it as a click.
            if (isMouseMove)
            {
                if (isScrollCaptured)
                {
                    e.Handled = true;
                }
            }
            // The baseline is taken here on release and again on each press.
            oriVerVOffset = this.VerticalOffset;
            oriHorOffset = this.HorizontalOffset;
            this.ReleaseMouseCapture();
            this.isMouseMove = false;
            this.isScrollCaptured = false;
            IsScrolling = false;
            
        }
    }
}
