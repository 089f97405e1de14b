/*
 * Implements the drop-down as a borderless, non-resizable window hidden from the taskbar. Callers
 * set Placement and the content, then call SetPosition with a screen point and a target element.
 * GetPoint turns these into the window's Left and Top according to the placement mode, using the
 * owner window, the content's size and the screen work area.
 */
using System.Windows;

namespace RibbonControl
{
    class RibbonPopup : Window
    {
        static RibbonPopup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonPopup), new FrameworkPropertyMetadata(typeof(RibbonPopup)));
        }

        public RibbonPopup()
        {
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
        }

        /// <summary>
        /// A plain field, not a dependency property, so it cannot be bound or styled; only GetPoint
        /// reads it.
        /// </summary>
        private PlacementMode _placement;

        public PlacementMode Placement
        {
            get { return _placement; }
            set { _placement = value; }
        }

        private Point GetPoint(Point senderPoint, FrameworkElement _targetElement)
        {
            if (Owner == null)
            {
                return senderPoint;
            }

            Point point = new Point();
            Point mainWindow = Owner.PointToScreen(new Point(0, 0));//获取主窗体的坐标
            double x = senderPoint.X - mainWindow.X;//获取当前控件相对于主窗体的坐标x
            double y = senderPoint.Y - mainWindow.Y;//获取当前控件相对于主窗体的坐标y
            double mainWindowWidth = Owner.Width - x;//获取主窗体宽度减去当前控件x坐标的值，即窗体右侧距离左键的长度
            double mainWindowHeight = Owner.Height;//获取主窗体高度

            FrameworkElement targetElement = Content as FrameworkElement;

            double screenWidth = SystemParameters.WorkArea.Width;//获取屏幕工作区域宽度
            double screenHeight = SystemParameters.WorkArea.Height;//获取屏幕工作区域高度

            // The popup size starts as the window's own Width and Height and is replaced by the
            // content's Width and Height when the content is a FrameworkElement.
            Point setPoint = new Point(Width, Height);

            if (targetElement != null)
            {
                setPoint.X = targetElement.Width;
                setPoint.Y = targetElement.Height;
            }

            switch (Placement)
            {
                case PlacementMode.Down:

                    // Example: the owner is at screen X 100 and 800 wide, and the sender is at X
                    // 700, so x is 600 and the room is 200. A 300-wide popup then gets X (700 -
                    // 300) + 200 - 30 = 570, and Y is 25 below the sender in both branches.
                    if (mainWindowWidth < setPoint.X)
                    {
                        // Only when the popup is wider than the space to the right of the sender
                        // is it shifted left, with a 30 unit margin. Otherwise it opens at the
                        // sender's X.
                        point.X = (senderPoint.X - setPoint.X) + mainWindowWidth - 30;
                        point.Y = senderPoint.Y + 25;
                    }
                    else
                    {
                        point.X = senderPoint.X;
                        point.Y = senderPoint.Y + 25;
                    }
                    return point;

                case PlacementMode.Fllow:

                    // Fllow ignores the passed point and measures from the target element's own
                    // screen position.
                    Point absolutePoint = _targetElement.PointToScreen(new Point(0, 0));

                    // Opens above the target when the space below it is too small for the popup;
                    // otherwise it opens just below the target.
                    if ((screenHeight - absolutePoint.Y - setPoint.Y - _targetElement.ActualHeight) < 0)
                    {
                        point.Y = absolutePoint.Y - setPoint.Y;
                    }
                    else
                    {
                        point.Y = absolutePoint.Y + _targetElement.ActualHeight;
                    }

                    // If the popup would run past the work-area width, it is pushed left to end
                    // there. Example: width 1920, target at 1800 and popup 300 give 1920 - 1800 -
                    // 300 = -180, so X becomes 1620.
                    if ((screenWidth - absolutePoint.X - setPoint.X) < 0)
                    {
                        point.X = screenWidth - setPoint.X;
                    }
                    else
                    {
                        point.X = absolutePoint.X;
                    }
                    return point;

                case PlacementMode.Left:

                    Point leftAbsolutePoint = _targetElement.PointToScreen(new Point(0, 0));

                    // Prefers the left side of the target. If the popup does not fit there it
                    // tries the right side, and if neither fits it goes to X 0, above or below the
                    // target as in Fllow.
                    if ((leftAbsolutePoint.X - setPoint.X) < 0)
                    {
                        if (screenWidth - leftAbsolutePoint.X - _targetElement.ActualWidth - setPoint.X < 0)
                        {
                            point.X = 0;

                            if ((screenHeight - leftAbsolutePoint.Y - setPoint.Y - _targetElement.ActualHeight) < 0)
                            {
                                point.Y = leftAbsolutePoint.Y - setPoint.Y;
                            }
                            else
                            {
                                point.Y = leftAbsolutePoint.Y + _targetElement.ActualHeight;
                            }
                        }
                        else
                        {
                            point.X = leftAbsolutePoint.X + _targetElement.ActualWidth;
                            point.Y = leftAbsolutePoint.Y;
                        }
                    }
                    else
                    {
                        point.X = leftAbsolutePoint.X - setPoint.X;
                        point.Y = leftAbsolutePoint.Y;
                    }
                    return point;

                // Uses fixed offsets from the sender point, with no screen-edge checks.
                case PlacementMode.UnderRibbonItem:
                    point.X = senderPoint.X;
                    point.Y = senderPoint.Y + 80;
                    return point;
                // Any other placement leaves the sender point unchanged.
                default:
                    return senderPoint;
            }
        }

        /// <summary>
        /// Must be called after Content is set, because the size used for placement is read from
        /// the content.
        /// </summary>
        public void SetPosition(Point point, FrameworkElement _targetElement)
        {
            Point setPosition = GetPoint(point, _targetElement);
            Left = setPosition.X;
            Top = setPosition.Y;
        }
    }

}
