/*
 * Shows a window that sits at a chosen corner of a parent element, or of the screen work area, and
 * can be dragged by the user within that area. Loading and ContentRendered place it through
 * SetStartPosition, using the parent's screen point and size held in shared fields. Owner moves
 * and resizes keep it following. A left press records the grab point and builds a dashed-outline
 * cursor of the window's size. While the button is held, moves only pin the cursor inside the
 * allowed area; the window jumps to the final position on release. Cursor and region helpers
 * convert between device pixels and WPF units with the DpiSize factor.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

using MelroRex.LaunchUtils.DllImportUtils;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.UIHelper;
using User32 = MelroRex.LaunchUtils.DllImportUtils.User32ImportUtils;
using Point = System.Windows.Point;

namespace RalmeNix.UIResources.Controls
{
    public class AiDropWin : Window
    {
        /// <summary>
        /// 控制停靠的位置
        /// </summary>
        public static readonly DependencyProperty ParentElementProperty =
            DependencyProperty.Register("ParentElement", typeof (FrameworkElement), typeof (AiDropWin),
                new PropertyMetadata(null, ParentElementChangedCallback));

        /// <summary>
        /// Setting ParentElement also sets Owner: to the element itself when it is a Window,
        /// otherwise to the Window containing it. Clearing it leaves Owner unchanged.
        /// </summary>
        private static void ParentElementChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AiDropWin dropWin = d as AiDropWin;
            if (dropWin == null)
            {
                return;
            }
            if (dropWin.ParentElement == null)
            {
                return;
            }
            if (dropWin.ParentElement is Window)
            {
                dropWin.Owner = dropWin.ParentElement as Window;
                return;
            }
            dropWin.Owner = Window.GetWindow(dropWin.ParentElement);
        }

        public FrameworkElement ParentElement
        {
            get { return (FrameworkElement) GetValue(ParentElementProperty); }
            set { SetValue(ParentElementProperty, value); }
        }


        /// <summary>
        /// Corner of the parent area where SetStartPosition places the window; StartMargin is the
        /// gap from the two edges meeting at that corner.
        /// </summary>
        public StartLocation StartLocation = StartLocation.LeftBottom;

        public Thickness StartMargin = new Thickness(10);
        /// <summary>
        /// 父级元素的屏幕点坐标
        /// </summary>
        private Point _parentElementPoint = new Point(0, 0);
        //父Owner的宽度和高度
        private double _parentWidth;
        private double _parentHeight;
        //Owner原始的屏幕位置
        private double _ownerOldTop;
        private double _ownerOldLeft;
        //Owner的移动距离
        private double _moveTop;
        private double _moveLeft;
        private double _cornerRound = 5d;
        //原始的停靠起始位置
        private StartLocation _originCorner;
        private int _limitX;
        private int _limitY;
        private double _leftXDistance;
        private double _rightXDistance;
        private double _upYDistance;
        private double _downYDistance;
        private User32ImportUtils.Win32Point _leftButtonDownScreenPosition;
        private User32ImportUtils.Win32Point _newScreenPosition;

        /// <summary>
        /// Press point relative to the window, i.e. the offset between the cursor and the window's
        /// top left during a drag.
        /// </summary>
        private Point _leftButtonDownTicketBarPoint;


        /// <summary>
        /// A release counts as a drag only when the screen cursor moved more than this many units
        /// from the press on either axis.
        /// </summary>
        private const int Offset = 3;
       
        /// <summary>
        /// dpi系数
        /// </summary>
        private double DpiSize = 1.0;

        private bool _isHandleCheck;
        private bool _isLeftButtonDown;
        private CheckBox _mouseUpCheckType;
        private CheckBox _mouseDownCheckType;
        /// <summary>
        /// Set when the press started on a scroll viewer or a Thumb, so following moves do not drag
        /// the window; cleared on button up.
        /// </summary>
        private bool _isNeedReturn;
        
        /// <summary>
        /// 自定义鼠标
        /// </summary>
        private System.Windows.Input.Cursor MyCursor;

        


        static AiDropWin()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AiDropWin), new FrameworkPropertyMetadata(typeof(AiDropWin)));
        }


        public AiDropWin()
        {
            Loaded += AiDropWin_Loaded;
            Unloaded += AiDropWin_UnLoaded;
            // ContentRendered places the window again once the content has its rendered size,
            // because corner placement depends on ActualWidth and ActualHeight.
            ContentRendered += AiDropWin_ContentRendered;
            DpiSize = VisualHelper.SystemDpiSize;
        }

        /// <summary>
        /// 设置屏幕光标的位置
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void SetCursorPos(int x, int y)
        {
            // Example: with DpiSize 1.5 a position of 200 becomes device pixel 300.
            x = (int)(x * DpiSize);
            y = (int)(y * DpiSize);
            User32.SetCursorPos(x, y);
        }
        /// <summary>
        /// 获取屏幕光标的位置
        /// </summary>
        /// <param name="pt"></param>
        private void GetCursorPos(out User32.Win32Point pt)
        {
            pt = new User32.Win32Point();
            User32.GetCursorPos(ref pt);

            // Truncating to int after the division can lose up to one unit.
            pt.X = (int)(pt.X / DpiSize);
            pt.Y = (int)(pt.Y / DpiSize);
        }
        /// <summary>
        /// 创建圆角
        /// </summary>
        private IntPtr CreateRoundRectRgn(int x1, int y1, int x2, int y2, int roundWidth, int roundHeight)
        {
            // Only the four corner coordinates are scaled; the corner width and height are passed
            // unchanged.
            x1 = (int)(x1 * DpiSize);
            x2 = (int)(x2 * DpiSize);
            y1 = (int)(y1 * DpiSize);
            y2 = (int)(y2 * DpiSize);
            return GDI32ImportUtils.CreateRoundRectRgn(x1, y1, x2, y2, roundWidth, roundHeight);
        }


        // ***** 加载与卸载 *****
        private void AiDropWin_ContentRendered(object sender, EventArgs e)
        {
            SetStartPosition();
        }

        private void AiDropWin_UnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Loaded -= AiDropWin_Loaded;
            ContentRendered -= AiDropWin_ContentRendered;
            Unloaded -= AiDropWin_UnLoaded;
            // Clearing ParentElement runs the change callback, which returns early for null.
            ParentElement = null;

        }
        private void AiDropWin_Loaded(object sender, RoutedEventArgs e)
        {
            PreviewMouseLeftButtonDown += AiDropWin_PreviewMouseLeftButtonDown;
            PreviewMouseMove += AiDropWin_PreviewMouseMove;
            PreviewMouseLeftButtonUp += AiDropWin_PreviewMouseLeftButtonUp;
            SizeChanged += AiDropWin_SizeChanged;


            // With a parent, the area is the parent's size at its screen point; without one, the
            // work area size is used and the owner-following setup below is skipped.
            if (ParentElement != null)
            {
                _parentWidth = ParentElement.ActualWidth;
                _parentHeight = ParentElement.ActualHeight;

                _parentElementPoint = GetParentElementPoint();//获得父级元素的屏幕点
                SetStartPosition();
            }
            else
            {
                _parentWidth = SystemParameters.WorkArea.Width;//工作区
                _parentHeight = SystemParameters.WorkArea.Height;
                SetStartPosition();
                return;
            }
            //如果有Owner，跟随其位置和大小的变化
            if (Owner != null)
            {
                _ownerOldTop = Owner.Top;
                _ownerOldLeft = Owner.Left;
                Owner.LocationChanged += Owner_LocationChanged;
                Owner.SizeChanged += Parent_SizeChanged;
            }

        }
        private Point GetParentElementPoint()
        {
            Point point1 = new Point(0, 0);
            // Uses the parent's screen point when it is visible, else the owner's, else (0,0);
            // PointToScreen gives device pixels, so the result is divided by DpiSize and
            // truncated.
            if (ParentElement.IsVisible)
            {
                point1 = ParentElement.PointToScreen(new Point(0, 0));
            }
            else if (Owner != null && Owner.IsVisible)
            {
                point1 = Owner.PointToScreen(new Point(0, 0));
            }
            point1.X = (int)(point1.X / DpiSize);
            point1.Y = (int)(point1.Y / DpiSize);
            return point1;

        }
        private void SetCorner()
        {
            // Reads the window's style value at index -16 and clears the bits in 0xC0000, then
            // clips the window to a rounded rectangle one unit larger than its actual size, with
            // _cornerRound corners.
            IntPtr handle = new WindowInteropHelper(this).Handle;
            int windowLongPtr = User32ImportUtils.GetWindowLong(handle, -16);
            User32ImportUtils.SetWindowLong(handle, -16, windowLongPtr & (~0xC0000));

            int width = (int)Math.Ceiling(this.ActualWidth) + 1;
            int height = (int)Math.Ceiling(this.ActualHeight) + 1;

            IntPtr roundRgnHandle = this.CreateRoundRectRgn(0, 0, Convert.ToInt32(width), Convert.ToInt32(height), Convert.ToInt32(_cornerRound), Convert.ToInt32(_cornerRound));
            User32ImportUtils.SetWindowRgn(handle, roundRgnHandle, true);
        }
        private void AiDropWin_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only a visible, loaded window is re-anchored.
            if (!this.IsVisible)
            {
                return;
            }
            if (!IsLoaded)
            {
                return;
            }

            //动态的检测工具条大小的变化，从而重新定位位置
            //防止宽度过大导致的显示不完全
            if (e.PreviousSize.Width < e.NewSize.Width)
            {
                // On growth, the corner is chosen by which parent edges the window now overhangs,
                // and the window is shifted back by the growth on those axes. Example: width 300
                // to 360 overhanging only the right edge gives RightTop and Left decreases by 60.
                if ((Left + ActualWidth) > (_parentElementPoint.X + _parentWidth) && (Top + ActualHeight) > (_parentElementPoint.Y + _parentHeight))
                {
                    _originCorner = StartLocation.RightBottom;
                    Left = Left + (e.PreviousSize.Width - ActualWidth);
                    Top = Top + (e.PreviousSize.Height - ActualHeight);
                }
                else if ((Left + ActualWidth) > (_parentElementPoint.X + _parentWidth) && (Top + ActualHeight) <= (_parentElementPoint.Y + _parentHeight))
                {
                    _originCorner = StartLocation.RightTop;
                    Left = Left + (e.PreviousSize.Width - ActualWidth);
                }
                else if ((Left + ActualWidth) <= (_parentElementPoint.X + _parentWidth) && (Top + ActualHeight) > (_parentElementPoint.Y + _parentHeight))
                {
                    _originCorner = StartLocation.LeftBottom;
                    Top = Top + (e.PreviousSize.Height - ActualHeight);
                }
                else
                {
                    _originCorner = StartLocation.LeftTop;
                }
            }
            else
            {
                // When the width did not grow, the last chosen corner stays fixed: right-anchored
                // windows move by the width change, bottom-anchored ones by the height change;
                // LeftTop needs no shift.
                switch (_originCorner)
                {
                    case StartLocation.RightBottom:
                        Left = Left + (e.PreviousSize.Width - ActualWidth);
                        Top = Top + (e.PreviousSize.Height - ActualHeight);
                        break;
                    case StartLocation.RightTop:
                        Left = Left + (e.PreviousSize.Width - ActualWidth);
                        break;
                    case StartLocation.LeftBottom:
                        Top = Top + (e.PreviousSize.Height - ActualHeight);
                        break;
                }
            }
        }
        /// <summary>
        /// /Owner窗口的改变事件
        /// </summary>
        public void Parent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!this.IsVisible)
            {
                return;
            }
            //工具条的上边距和下边距依然保持原来的不变，只是水平方向跟着父窗口进行移动
            if (ParentElement != null)
            {
                // Refreshes the area from the parent or the work area and snaps back to the start
                // corner, dropping any position set by dragging.
                _parentWidth = ParentElement.ActualWidth;
                _parentHeight = ParentElement.ActualHeight;
                _parentElementPoint = GetParentElementPoint();
            }
            else
            {
                _parentWidth = SystemParameters.WorkArea.Width;
                _parentHeight = SystemParameters.WorkArea.Height;
            }

            SetStartPosition();
        }
      
        /// <summary>
        /// 设置开始的位置
        /// </summary>
        public void SetStartPosition()
        {
            // Example for LeftBottom: parent at (100, 50), parent height 600, window height 40 and
            // StartMargin 10 give Left 110 and Top 50 + 600 - 40 - 10 = 600.
            switch (StartLocation)
            {
                case StartLocation.LeftTop:
                    Left = _parentElementPoint.X + StartMargin.Left;
                    Top = _parentElementPoint.Y + StartMargin.Top;
                    break;
                case StartLocation.LeftBottom:
                    Left = _parentElementPoint.X + StartMargin.Left;
                    Top = _parentElementPoint.Y + _parentHeight - ActualHeight - StartMargin.Bottom;
                    break;
                case StartLocation.RightTop:
                    Left = _parentElementPoint.X + _parentWidth - ActualWidth - StartMargin.Right;
                    Top = _parentElementPoint.Y + StartMargin.Top;
                    break;
                case StartLocation.RightBottom:
                    Left = _parentElementPoint.X + _parentWidth - ActualWidth - StartMargin.Right;
                    Top = _parentElementPoint.Y + _parentHeight - ActualHeight - StartMargin.Bottom;
                    break;
            }
        }
       
        public void Owner_LocationChanged(object sender, EventArgs e)
        {
            // Moves the window by the owner's displacement since the last event, so it keeps its
            // offset from the owner.
            _moveTop = Owner.Top - _ownerOldTop;
            _moveLeft = Owner.Left - _ownerOldLeft;
            Top = Top + _moveTop;
            Left = Left + _moveLeft;
            _ownerOldTop = Owner.Top;
            _ownerOldLeft = Owner.Left;
        }

        private void AiDropWin_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UIElement originalSource = e.OriginalSource as UIElement;
            // Presses inside AiScrollViewerTouch, AiScrollViewer or on a Thumb are left to those
            // controls; _isNeedReturn blocks dragging until the button is released.
            var aiScrollViewerTouch = VisualHelper.GetParentObject<AiScrollViewerTouch>(originalSource, "");
            if (aiScrollViewerTouch != null)
            {
                _isNeedReturn = true;
                return;
            }
            var aiScrollViewer = VisualHelper.GetParentObject<AiScrollViewer>(originalSource, "");
            if (aiScrollViewer != null)
            {
                _isNeedReturn = true;
                return;
            }
            if (e.OriginalSource is Thumb)
            {
                _isNeedReturn = true;
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try//try是为了如果程序进入崩溃模式时，也能保证程序正常退出，不会应用程序错误，在最后的崩溃恢复程序执行。
                {
                    if (ParentElement != null)
                    {
                        // The parent's screen point is read again on each press, since the owner
                        // may have moved.
                        _parentElementPoint = GetParentElementPoint();
                    }
                    _leftButtonDownTicketBarPoint = e.GetPosition(this);//获取鼠标相对于窗体的坐标
                    GetCursorPos(out _leftButtonDownScreenPosition);
                    // Null when the press was not directly on a CheckBox.
                    _mouseDownCheckType = (e.OriginalSource as CheckBox);
                    _isLeftButtonDown = true;

                    // Distances from the press point to each window edge.
                    _leftXDistance = _leftButtonDownTicketBarPoint.X;
                    _rightXDistance = ActualWidth - _leftButtonDownTicketBarPoint.X;
                    _upYDistance = _leftButtonDownTicketBarPoint.Y;
                    _downYDistance = ActualHeight - _leftButtonDownTicketBarPoint.Y;

                    // The cursor is built once per press from the window's current size and the
                    // press point.
                    MyCursor = CreateMyCursor(e.GetPosition(this));
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex);
                    _isNeedReturn = false;
                }

            }
        }
        private bool isMoveing { get; set; }
        private void AiDropWin_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.OriginalSource is System.Windows.Controls.Primitives.Thumb)
            {
                return;
            }
            //解决Win7奇怪Bug,在左键按下时，弹窗弹出导致mouseDown时获得坐标为点左键时的坐标偏差100X100
            Point mouseMoveTicketBarPoint = e.GetPosition(this);
            // Moves within 3 units of the press point on both axes do not start a drag.
            if (Math.Abs(mouseMoveTicketBarPoint.X - _leftButtonDownTicketBarPoint.X) < 3 && Math.Abs(mouseMoveTicketBarPoint.Y - _leftButtonDownTicketBarPoint.Y) < 3)
            {
                return;
            }

            if (!_isLeftButtonDown || _isNeedReturn)
            {
                return;
            }

            // From here the mouse is captured so moves keep arriving outside the window; the
            // dashed cursor shows where the window will go, while the window itself stays put
            // until release.
            isMoveing = true;

            //设置鼠标捕获
            CaptureMouse();
            Mouse.SetCursor(MyCursor);
            // 设置位置
            SetPosition();
        }
        private void AiDropWin_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isNeedReturn = false;
            if (_isLeftButtonDown)
            {
                _isLeftButtonDown = false;

                User32ImportUtils.Win32Point upScreenPosition;
                // Cursor screen position in WPF units at release.
                GetCursorPos(out upScreenPosition);
                upScreenPosition.X = upScreenPosition.X;
                upScreenPosition.Y = upScreenPosition.Y;

                //左键按下，鼠标拖动后，松开
                if (Math.Abs(_leftButtonDownScreenPosition.X - upScreenPosition.X) > Offset || Math.Abs(_leftButtonDownScreenPosition.Y - upScreenPosition.Y) > Offset)
                {
                    // After a real move, checks whether the release happened over this window and
                    // on the same CheckBox as the press; both being null also counts as the same.
                    if (VisualHelper.ScreenPointIsInVisualElement(this, upScreenPosition))
                    {
                        _mouseUpCheckType = (e.OriginalSource as CheckBox);
                        
                        //判断鼠标按下到弹起中，是否在原来的CheckBox控件上，如果是，那么执行CheckBox点击操作
                        if (_mouseUpCheckType == _mouseDownCheckType)
                        {
                            _isHandleCheck = true;
                        }
                    }
                }

                // 根据最后鼠标弹起的位置，设置窗口的位置
                GetCursorPos(out _newScreenPosition);
                // Only a drag moves the window: to the release cursor minus the press offset, so
                // the grabbed point ends up under the cursor.
                if (isMoveing)
                {
                    Point previewPoint;
                    GetPreviewPosiition(out previewPoint);
                    this.Top = previewPoint.Y;
                    this.Left = previewPoint.X;
                }
                isMoveing = false;
            }
            ReleaseMouseCapture();
        }
        /// <summary>
        /// 设置工具条的位置
        /// </summary>
        public void SetPosition()
        {

            // Keeps the cursor, not the window, inside the area: if the window placed at cursor
            // minus grab offset would cross an edge, the cursor is moved back to where it fits.
            // Example: parent X 100, grab X 30 and cursor X 120 put the left edge at 90, so the
            // cursor is set to X 130.
            GetCursorPos(out _newScreenPosition);

            if ((_newScreenPosition.X - _leftButtonDownTicketBarPoint.X) < _parentElementPoint.X ||
                (_newScreenPosition.X + ActualWidth - _leftButtonDownTicketBarPoint.X) > (_parentElementPoint.X + _parentWidth) ||
                (_newScreenPosition.Y - _leftButtonDownTicketBarPoint.Y) < _parentElementPoint.Y ||
                (_newScreenPosition.Y + ActualHeight - _leftButtonDownTicketBarPoint.Y) > (_parentElementPoint.Y + _parentHeight))
            {
                if ((_newScreenPosition.X - _leftButtonDownTicketBarPoint.X) < _parentElementPoint.X)
                {
                    // The floored value is converted to int through its string; an axis within
                    // bounds keeps the cursor's current coordinate.
                    int.TryParse(Math.Floor((_parentElementPoint.X + _leftButtonDownTicketBarPoint.X)).ToString(), out _limitX);
                }
                else if ((_newScreenPosition.X + ActualWidth - _leftButtonDownTicketBarPoint.X) > (_parentElementPoint.X + _parentWidth))
                {
                    int.TryParse(Math.Floor((_parentElementPoint.X + _parentWidth - (ActualWidth - _leftButtonDownTicketBarPoint.X))).ToString(), out _limitX);
                }
                else
                {
                    _limitX = _newScreenPosition.X;
                }

                if ((_newScreenPosition.Y - _leftButtonDownTicketBarPoint.Y) < _parentElementPoint.Y)
                {
                    int.TryParse(Math.Floor((_parentElementPoint.Y + _leftButtonDownTicketBarPoint.Y)).ToString(), out _limitY);
                }
                else if ((_newScreenPosition.Y + ActualHeight - _leftButtonDownTicketBarPoint.Y) > (_parentElementPoint.Y + _parentHeight))
                {
                    int.TryParse(Math.Floor((_parentElementPoint.Y + _parentHeight - (ActualHeight - _leftButtonDownTicketBarPoint.Y))).ToString(), out _limitY);
                }
                else
                {
                    _limitY = _newScreenPosition.Y;
                }

                SetCursorPos(_limitX, _limitY);
            }
        }
        /// <summary>
        /// 创建自定义的鼠标样式
        /// </summary>
        /// <param name="point">鼠标在ticketbar上的位置</param>
        /// <returns>自定义的鼠标</returns>
        private Cursor CreateMyCursor(Point point)
        {
            // Sizes in device pixels; the bitmap is three times the window's size on each axis, so
            // the outline fits wherever the window was grabbed.
            int width =(int) (ActualWidth * DpiSize);
            int height = (int)(ActualHeight * DpiSize);
            Bitmap bitmapCursor = new Bitmap(3 * width, 3 * height);
            Graphics graphicsCursor = Graphics.FromImage(bitmapCursor);
            graphicsCursor.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graphicsCursor.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(218, 218, 218), 2) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash };
            // The dashed rectangle is offset so the pressed point lands at the bitmap's centre.
            // Example: DpiSize 1.5 and width 200 give 300 px and a 900 px bitmap; a press at X 40
            // puts the rectangle's left at 450 - 60 = 390.
            graphicsCursor.DrawRectangle(pen, (int)(bitmapCursor.Width / 2 - point.X* DpiSize), (int)(bitmapCursor.Height / 2 - point.Y* DpiSize), width, height);
            graphicsCursor.Flush();
            graphicsCursor.Dispose();
            pen.Dispose();
            return BitmapCursor.CreateBmpCursor(bitmapCursor);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Swallows the key when its states equal F4's current states and Alt is the only
            // modifier held, so Alt+F4 does not close the window.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.F4) && Keyboard.Modifiers == ModifierKeys.Alt)//屏蔽alt+f4
            {
                e.Handled =true;
            }
        }

        private void GetPreviewPosiition(out Point previewPoint)
        {
           
            // Top left that puts the grabbed point under the last cursor position read into
            // _newScreenPosition.
            previewPoint = new Point
            {
                Y = _newScreenPosition.Y - _leftButtonDownTicketBarPoint.Y,
                X = _newScreenPosition.X - _leftButtonDownTicketBarPoint.X
            }; 
        }
    }
}
