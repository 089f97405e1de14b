/*
 * Draws a movable, resizable spotlight over the parent Canvas. A square or ellipse geometry is
 * added as the second child of a geometry group, framed by the GridBtns panel and inset from it by
 * GridPadding. On load the panel is centred in the Canvas and the shape is drawn. A left press
 * inside the panel is hit-tested against the shape outline to start an edge or corner resize
 * (_canDrop); a press elsewhere starts a move (_canMove). Each mouse move changes the panel's
 * position or size, then AppendSpotlight rebuilds the shape, after clearing every child but the
 * first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;

using AddinService.Enum.TeachCenter;
using RalmeNix.TeacherCenter.Enum;

namespace RalmeNix.TeacherCenter.Controls
{
    /// <summary>
    /// SpotlightControl.xaml 的交互逻辑
    /// </summary>
    public partial class SpotlightControl : UserControlPartBase
    {
        /// <summary>
        /// Inset on every side between the GridBtns panel and the spotlight shape. A 400x300 panel
        /// yields a 370x270 shape.
        /// </summary>
        private double GridPadding = 15;
        public SpotlightControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The Canvas that holds this control. All drag positions are measured in its coordinates,
        /// so moves and resizes share one frame.
        /// </summary>
        private Canvas _clientArea;
        private double _startX, _startY;
        /// <summary>
        /// Pointer position and panel top-left at the start of a move. Each move event offsets the
        /// panel from these by the pointer's total travel, not by per-event steps.
        /// </summary>
        private Point _moveStart;
        private Point _beginPoint;
        private bool _canMove;
        /// <summary>
        /// Resize state captured by SpotlightCanvas_MouseDown: the press point, the latest pointer
        /// point, and the panel's size and position at the press.
        /// </summary>
        private Point _dropStart;
        private Point _dropEnd;
        private Size _dropStartSize;
        private Point _btnGridPoint;
        /// <summary>
        /// True only between a press that hit the outline and the next left-button release.
        /// </summary>
        private bool _canDrop;
        /// <summary>
        /// Which edge or corner the current resize drags. It selects the case in
        /// GridBtns_OnPreviewMouseMove.
        /// </summary>
        private ImagePosition _directionPosition;

        private void SpotlightControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once. This guard runs the setup only the first time, so
            // later loads keep the panel where the user left it.
            if (_clientArea == null)
            {
                _clientArea = MelroRex.LaunchUtils.VisualTreeUtils.GetParentObject<Canvas>(this);
                // Covers the whole Canvas plus 10 on each side. For a 1920x1080 Canvas this is
                // Rect(-10, -10, 1940, 1100).
                RectCenter.Rect = new Rect(-10, -10, _clientArea.ActualWidth + 20, _clientArea.ActualHeight + 20);
                // Centres the panel. A 1920-wide Canvas and a 400-wide panel give (1920 - 400) / 2
                // = 760.
                _startX = (_clientArea.ActualWidth - GridBtns.Width)/2;
                _startY = (_clientArea.ActualHeight - GridBtns.Height)/2;
                Canvas.SetLeft(GridBtns, _startX);
                Canvas.SetTop(GridBtns, _startY);
                AppendSpotlight(_startX, _startY);
            }
        }

        #region 操作

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
        }

        private void BtnMove_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var gridPoint = e.GetPosition(GridBtns);
            // Inclusive bounds test in the panel's own coordinates. A press inside the panel goes
            // to the resize path, and only a press outside it starts a move.
            if (GridBtns.ActualHeight >= gridPoint.Y && GridBtns.ActualWidth >= gridPoint.X && gridPoint.X >= 0 &&
                gridPoint.Y >= 0)
            {
                SpotlightCanvas_MouseDown(sender, e);
                return;
            }
            _moveStart = e.GetPosition(_clientArea);
            _beginPoint = new Point(Canvas.GetLeft(GridBtns), Canvas.GetTop(GridBtns));
            _canMove = true;
        }

        private void BtnMove_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!_canMove)
            {
                GridBtns_OnPreviewMouseMove(sender, e);
                return;
            }
                
            // Total pointer travel since the press, added to the panel's starting position.
            var t1 = e.GetPosition(_clientArea).X - _moveStart.X;
            var t2 = e.GetPosition(_clientArea).Y - _moveStart.Y;
            // Each axis is accepted only while the new position stays strictly inside the Canvas.
            // A rejected axis keeps its last accepted value and is not snapped to the edge. From X
            // 760, a drag of -800 gives -40, so the left position is left unchanged, while Y can
            // still move.
            if (_beginPoint.X + t1 > 0 && _beginPoint.X + t1 < _clientArea.ActualWidth - GridBtns.Width)
            {
                Canvas.SetLeft(GridBtns, _beginPoint.X + t1);
            }
            if (_beginPoint.Y + t2 > 0 && _beginPoint.Y + t2 < _clientArea.ActualHeight - GridBtns.Height)
            {
                Canvas.SetTop(GridBtns, _beginPoint.Y + t2);
            }
            // Redraws from the panel's actual position, which may differ from the raw pointer
            // offset when an axis was rejected.
            AppendSpotlight(Canvas.GetLeft(GridBtns), Canvas.GetTop(GridBtns));
        }

        private void BtnMove_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // When no move is in progress, the release may be ending a resize, so it is forwarded
            // to that handler.
            if (!_canMove)
            {
                GridBtns_OnPreviewMouseLeftButtonUp(sender, e);
                return;
            }
            _canMove = false;
        }
        
        //长方体拖拽点位置判断
        private ImagePosition RectangleGeometryHitTest(RectangleGeometry rectangleGeometry, Point pt)
        {
            // Tolerance is 20 units around each edge, and the left edge is tested before the
            // right. For Rect(100,100,200,150), point (110,240) is 10 from Left and 10 from
            // Bottom, so it returns LeftBottom. The vertical position is not bounded in this
            // branch.
            if (System.Math.Abs(rectangleGeometry.Rect.Left - pt.X) < 20)
            {
                if (System.Math.Abs(rectangleGeometry.Rect.Top - pt.Y) < 20)
                {
                    return ImagePosition.LeftTop;
                }
                if (System.Math.Abs(rectangleGeometry.Rect.Bottom - pt.Y) < 20)
                {
                    return ImagePosition.LeftBottom;
                }
                return ImagePosition.Left;
            }
            if (System.Math.Abs(rectangleGeometry.Rect.Right - pt.X) < 20)
            {
                if (System.Math.Abs(rectangleGeometry.Rect.Top - pt.Y) < 20)
                {
                    return ImagePosition.RigthTop;
                }
                if (System.Math.Abs(rectangleGeometry.Rect.Bottom - pt.Y) < 20)
                {
                    return ImagePosition.RightBottom;
                }
                // Points 20 or more below Bottom near the right edge return None.
                if (pt.Y > rectangleGeometry.Rect.Bottom)
                {
                    if (pt.Y - rectangleGeometry.Rect.Bottom < 20)
                    {
                        return ImagePosition.Right;
                    }
                    return ImagePosition.None;
                }
                return ImagePosition.Right;
            }
            if (System.Math.Abs(rectangleGeometry.Rect.Top - pt.Y) < 20)
            {
                if (System.Math.Abs(rectangleGeometry.Rect.Left - pt.X) < 20)
                {
                    return ImagePosition.LeftTop;
                }
                if (System.Math.Abs(rectangleGeometry.Rect.Right - pt.X) < 20)
                {
                    return ImagePosition.RigthTop;
                }
                return ImagePosition.Top;
            }
            if (System.Math.Abs(rectangleGeometry.Rect.Bottom - pt.Y) < 20)
            {
                if (System.Math.Abs(rectangleGeometry.Rect.Left - pt.X) < 20)
                {
                    return ImagePosition.LeftBottom;
                }
                if (System.Math.Abs(rectangleGeometry.Rect.Right - pt.X) < 20)
                {
                    return ImagePosition.RightBottom;
                }
                // Points 20 or more past Right near the bottom edge return None.
                if (pt.X > rectangleGeometry.Rect.Right)
                {
                    if (pt.X - rectangleGeometry.Rect.Right < 20)
                    {
                        return ImagePosition.Bottom;
                    }
                    return ImagePosition.None;
                }
                return ImagePosition.Bottom;
            }
            return ImagePosition.None;
        }

        //椭圆拖拽点位置判断
        private const double Error = 10;
        /// <summary>
        /// Returns a position only for points in a band about 10 units either side of the outline.
        /// first &lt; 1 means inside the ellipse with radii grown by Error, and second &gt; 1 means
        /// outside the ellipse with radii shrunk by Error. Within 5 of an extreme point the result
        /// is a side; otherwise the quadrant picks a corner. With centre (500,400) and radii
        /// 200x100, point (302,400) gives first ≈ 0.889 and second ≈ 1.086, and it is 2 from the
        /// leftmost point, so it returns Left.
        /// </summary>
        private ImagePosition EllipseGeometryHitTest(EllipseGeometry ellipseGeometry, Point pt)
        {
            double xLen = ellipseGeometry.RadiusX + Error;
            double yLen = ellipseGeometry.RadiusY + Error;
            double first = (pt.X - ellipseGeometry.Center.X) * (pt.X - ellipseGeometry.Center.X) / (xLen * xLen)
                              + (pt.Y - ellipseGeometry.Center.Y) * (pt.Y - ellipseGeometry.Center.Y) / (yLen * yLen);
            double xLen2 = ellipseGeometry.RadiusX - Error;
            double yLen2 = ellipseGeometry.RadiusY - Error;
            double second = (pt.X - ellipseGeometry.Center.X) * (pt.X - ellipseGeometry.Center.X) / (xLen2 * xLen2)
                               + (pt.Y - ellipseGeometry.Center.Y) * (pt.Y - ellipseGeometry.Center.Y) / (yLen2 * yLen2);
            if (first < 1 && second > 1)
            {
                if (System.Math.Abs(ellipseGeometry.Center.X - ellipseGeometry.RadiusX - pt.X) < 5)
                {
                    return ImagePosition.Left;
                }
                if (System.Math.Abs(pt.X - ellipseGeometry.Center.X - ellipseGeometry.RadiusX) < 5)
                {
                    return ImagePosition.Right;
                }
                if (System.Math.Abs(ellipseGeometry.Center.Y - ellipseGeometry.RadiusY - pt.Y) < 5)
                {
                    return ImagePosition.Top;
                }
                if (System.Math.Abs(pt.Y - ellipseGeometry.Center.Y - ellipseGeometry.RadiusY) < 5)
                {
                    return ImagePosition.Bottom;
                }
                // A band point lying exactly on a centre axis, yet not near an extreme point,
                // matches no quadrant and falls through to None.
                if (pt.X < ellipseGeometry.Center.X)
                {
                    if (pt.Y < ellipseGeometry.Center.Y)
                    {
                        return ImagePosition.LeftTop;
                    }
                }
                if (pt.X < ellipseGeometry.Center.X)
                {
                    if (pt.Y > ellipseGeometry.Center.Y)
                    {
                        return ImagePosition.LeftBottom;
                    }
                }
                if (pt.X > ellipseGeometry.Center.X)
                {
                    if (pt.Y < ellipseGeometry.Center.Y)
                    {
                        return ImagePosition.RigthTop;
                    }
                }
                if (pt.X > ellipseGeometry.Center.X)
                {
                    if (pt.Y > ellipseGeometry.Center.Y)
                    {
                        return ImagePosition.RightBottom;
                    }
                }
            }
            
            return ImagePosition.None;
        }

        //根据鼠标位置判断所属区域
        private ImagePosition HitTest(Point pt)
        {
            // Child 0 is the geometry ClearSpotlight always keeps. The spotlight shape, if drawn,
            // is at index 1, so fewer than two children means there is nothing to hit.
            if (Gg.Children.Count < 2)
            {
                return ImagePosition.None;
            }
            if (Gg.Children[1] is EllipseGeometry)
            {
                var p = (EllipseGeometry)Gg.Children[1];
                return EllipseGeometryHitTest(p, pt);
            }
            else if (Gg.Children[1] is RectangleGeometry)
            {
                var p = (RectangleGeometry)Gg.Children[1];
                return RectangleGeometryHitTest(p, pt);
            }
            return ImagePosition.None;
        }

        private void GridBtns_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!_canDrop)
            {
                return;
            }
            // Size changes are measured from the press point. Each case keeps the panel larger
            // than 108 in the dragged dimension.
            _dropEnd = e.GetPosition(_clientArea);
            switch (_directionPosition)
            {
                case ImagePosition.Bottom:
                    // Growth at the bottom also stops once the pointer is within 60 of the Canvas
                    // bottom.
                    if (_dropStartSize.Height + (_dropEnd.Y - _dropStart.Y) > 108 && _dropEnd.Y < _clientArea.ActualHeight - 60)
                    {
                        GridBtns.Height = _dropStartSize.Height + (_dropEnd.Y - _dropStart.Y);
                    }
                    break;
                case ImagePosition.Left:
                    if (_dropStartSize.Width - (_dropEnd.X - _dropStart.X) > 108)
                    {
                        // Dragging the left edge shrinks the width by dx and shifts the left
                        // position by dx, so the right edge stays fixed. Start width 300 at left
                        // 500, drag dx = -50: width 350, left 450, right edge still 800.
                        GridBtns.Width = _dropStartSize.Width - (_dropEnd.X - _dropStart.X);
                        Canvas.SetLeft(GridBtns, _btnGridPoint.X + _dropEnd.X - _dropStart.X);
                    }
                    break;
                case ImagePosition.LeftBottom:
                    if (_dropStartSize.Width - (_dropEnd.X - _dropStart.X) > 108)
                    {
                        GridBtns.Width = _dropStartSize.Width - (_dropEnd.X - _dropStart.X);
                        Canvas.SetLeft(GridBtns, _btnGridPoint.X + _dropEnd.X - _dropStart.X);
                    }
                    if (_dropStartSize.Height + (_dropEnd.Y - _dropStart.Y) > 108 &&
                        _dropEnd.Y < _clientArea.ActualHeight - 60)
                    {
                        GridBtns.Height = _dropStartSize.Height + (_dropEnd.Y - _dropStart.Y);
                    }
                    break;
                case ImagePosition.LeftTop:
                    if (_dropStartSize.Width - (_dropEnd.X - _dropStart.X) > 108)
                    {
                        GridBtns.Width = _dropStartSize.Width - (_dropEnd.X - _dropStart.X);
                        Canvas.SetLeft(GridBtns, _btnGridPoint.X + _dropEnd.X - _dropStart.X);
                    }
                    if (_dropStartSize.Height - (_dropEnd.Y - _dropStart.Y) > 108)
                    {
                        GridBtns.Height = _dropStartSize.Height - (_dropEnd.Y - _dropStart.Y);
                        Canvas.SetTop(GridBtns, _btnGridPoint.Y + _dropEnd.Y - _dropStart.Y);
                    }
                    break;
                case ImagePosition.Right:
                    if (_dropStartSize.Width + (_dropEnd.X - _dropStart.X) > 108)
                    {
                        GridBtns.Width = _dropStartSize.Width + (_dropEnd.X - _dropStart.X);
                    }
                    break;
                case ImagePosition.RightBottom:
                    if (_dropStartSize.Width + (_dropEnd.X - _dropStart.X) > 108)
                    {
                        GridBtns.Width = _dropStartSize.Width + (_dropEnd.X - _dropStart.X);
                    }
                    if (_dropStartSize.Height + (_dropEnd.Y - _dropStart.Y) > 108 &&
                        _dropEnd.Y < _clientArea.ActualHeight - 60)
                    {
                        GridBtns.Height = _dropStartSize.Height + (_dropEnd.Y - _dropStart.Y);
                    }
                    break;
                case ImagePosition.RigthTop:
                    if (_dropStartSize.Height - (_dropEnd.Y - _dropStart.Y) > 108)
                    {
                        GridBtns.Height = _dropStartSize.Height - (_dropEnd.Y - _dropStart.Y);
                        Canvas.SetTop(GridBtns, _btnGridPoint.Y + _dropEnd.Y - _dropStart.Y);
                    }
                    if (_dropStartSize.Width + (_dropEnd.X - _dropStart.X) > 108)
                    {
                        GridBtns.Width = _dropStartSize.Width + (_dropEnd.X - _dropStart.X);
                    }
                    break;
                case ImagePosition.Top:
                    if (_dropStartSize.Height - (_dropEnd.Y - _dropStart.Y) > 108)
                    {
                        GridBtns.Height = _dropStartSize.Height - (_dropEnd.Y - _dropStart.Y);
                        Canvas.SetTop(GridBtns, _btnGridPoint.Y + _dropEnd.Y - _dropStart.Y);
                    }
                    break;
            }
            // Rebuilds the shape from the panel's new position and size, even when no case
            // applied.
            AppendSpotlight(Canvas.GetLeft(GridBtns), Canvas.GetTop(GridBtns));
        }

        private void GridBtns_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _canDrop = false;
            // Releases the capture taken in SpotlightCanvas_MouseDown and restores the cursor.
            GridBtns.ReleaseMouseCapture();
            GridBtns.Cursor = Cursors.Arrow;
        }
        #endregion

        #region 聚光灯绘制

        //添加聚光灯
        private void AppendSpotlight(double x, double y)
        {
            // Clearing first keeps exactly one shape at index 1, which HitTest relies on. A shape
            // value not handled below leaves only child 0.
            ClearSpotlight();
            switch (_currentSpotlightShape)
            {
                case SpotlightShapeEnum.Square:
                    AppendSquareSpotlight(x, y);
                    break;
                case SpotlightShapeEnum.Ellipse:
                    AppendEllipseSpotlight(x, y);
                    break;
            }
        }
        
        //方型聚光
        private void AppendSquareSpotlight(double x, double y)
        {
            // Panel at (760,340), size 400x300, gives Rect(775, 355, 370, 270) with corners
            // rounded by 10.
            var rg = new RectangleGeometry()
            {
                Rect = new Rect(x + GridPadding, y + GridPadding, GridBtns.Width - GridPadding * 2,
                    GridBtns.Height - GridPadding * 2),
                RadiusX = 10,
                RadiusY = 10
            };
            Gg.Children.Add(rg);
        }

        //圆形聚光
        private void AppendEllipseSpotlight(double x, double y)
        {
            // Panel at (760,340), size 400x300, gives radii 185 and 135 centred at (960, 490).
            var eg = new EllipseGeometry()
            {
                RadiusX = GridBtns.Width/2 - GridPadding,
                RadiusY = GridBtns.Height/2 - GridPadding,
                Center = new Point(x + GridBtns.Width/2, y + GridBtns.Height/2)
            };
            Gg.Children.Add(eg);
        }
    
        public void Show(SpotlightShapeEnum shape = SpotlightShapeEnum.Square)
        {
            Visibility = Visibility.Visible;
            _currentSpotlightShape = shape;
            // Draws at the panel's current Canvas position. This depends on Loaded having set it,
            // since an unset Canvas.Left or Top reads as NaN.
            AppendSpotlight(Canvas.GetLeft(GridBtns), Canvas.GetTop(GridBtns));
        }
        
        public void Hide()
        {
            ClearSpotlight();//清除聚光
            Visibility = Visibility.Hidden;
        }

        //清除聚光
        public void ClearSpotlight()
        {
            // Removes every child after index 0, so the first geometry survives. With one child or
            // none, nothing is removed.
            var gg = (GeometryGroup)(GlobalPath.Data);
            while (gg.Children.Count > 1)
            {
                gg.Children.RemoveAt(1);
            }
        }

        //鼠标按下方法
        private void SpotlightCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var p = e.GetPosition(_clientArea);
            // Uses Canvas coordinates, the same frame the spotlight geometry is built in.
            var directionPosition = HitTest(p);
            if (directionPosition == ImagePosition.None)
            {
                // A press off the outline starts no resize and leaves _canDrop false.
                return;
            }
            _directionPosition = directionPosition;
            _canDrop = true;
            _dropStart = e.GetPosition(_clientArea);
            _dropStartSize = new Size(GridBtns.Width, GridBtns.Height);
            _btnGridPoint = new Point(Canvas.GetLeft(GridBtns), Canvas.GetTop(GridBtns));
            // Capturing keeps move and release events coming to the panel even when the pointer
            // leaves it during the drag.
            GridBtns.CaptureMouse();
            switch (directionPosition)
            {
                // Vertical edges get a north-south cursor and horizontal edges an east-west one;
                // corners fall to ScrollAll.
                case ImagePosition.Top: case ImagePosition.Bottom:
                    GridBtns.Cursor = Cursors.ScrollNS;
                    break;
                case ImagePosition.Left: case ImagePosition.Right:
                    GridBtns.Cursor = Cursors.ScrollWE;
                    break;
                default:
                    GridBtns.Cursor = Cursors.ScrollAll;
                    break;
            }
        }

        #endregion
        
        /// <summary>
        /// Shape drawn by AppendSpotlight; set only by Show.
        /// </summary>
        private SpotlightShapeEnum _currentSpotlightShape;
    }
}
