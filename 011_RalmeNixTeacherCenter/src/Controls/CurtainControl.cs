/*
 * A movable, resizable rectangle (CurtainCanvas) lives inside a container canvas that is sized to
 * match the nearest ancestor Canvas. On load the control finds that ancestor and the
 * AiDesktopWindow, sizes both canvases and binds GridBtns' position to the rectangle. A left press
 * sorts the press point into one of nine zones (four edges, four corners, or the interior) and
 * stores the offsets. Moves then either drag the whole rectangle or move the grabbed edges,
 * clamped to the container and to a minimum size. Mouse-up ends the drag, and SetVisible(true)
 * resets the rectangle to the client area and records the height that decides where the close
 * button sits.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.TeacherCenter.Enum;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeacherCenter.Controls
{
    /// <summary>
    /// Interaction logic for CurtainControl.xaml
    /// </summary>
    public partial class CurtainControl : UserControlPartBase
    {
        /// <summary>
        /// Minimum size the rectangle keeps while an edge or corner is dragged; the width limit
        /// applies to left/right moves and the height limit to top/bottom moves.
        /// </summary>
        private const double MinCurtainHeight = 200;

        private const double MinCurtainWidth = 300;

        //记录鼠标按下的位置，辅助roi区域的移动
        bool _isCurtainMove;
        /// <summary>
        /// Press point relative to CurtainCanvas, subtracted from later pointer positions so a
        /// dragged left/top edge or the whole rectangle does not jump to the pointer.
        /// </summary>
        private double _xOffset;
        private double _yOffset;
        /// <summary>
        /// Distance from the press point to the right/bottom edge, added to the pointer position so
        /// a dragged right/bottom edge keeps its original grab distance.
        /// </summary>
        private double _negativeXOffset;   
        private double _negativeYOffset;
        /// <summary>
        /// Zone chosen at press time; None means the interior, which drags the whole rectangle.
        /// </summary>
        private ImagePosition _mousePosition;
        /// <summary>
        /// Set only when SetVisible(true) resets the size; the rectangle's bottom edge is compared
        /// against it to pick the close button's margin.
        /// </summary>
        private double _workCanvasHeight = 0;
        /// <summary>
        /// Zone thickness, one fifth of the rectangle's width/height at press time.
        /// </summary>
        private int _mouseZoneX;
        private int _mouseZoneY;

        /// <summary>
        /// When true, press and move input is ignored, and mouse-up skips its own handling after
        /// forwarding to the desktop window.
        /// </summary>
        private bool _isFrozen;
        /// <summary>
        /// Nearest ancestor Canvas, found once on first load; its being non-null also marks setup
        /// as done.
        /// </summary>
        private Canvas _clientArea;

        private View.AiDesktopWindow _desktopWindow;


        #region PirorityLabel

        public CurtainControl()
        {
            InitializeComponent();
        }

        private void CurtainControl_OnLoaded(object sender, RoutedEventArgs e)
        {

            // Loaded can fire again when the control re-enters the visual tree, so setup runs only
            // the first time.
            if (_clientArea != null) return;
            _clientArea = VisualTreeUtils.GetParentObject<Canvas>(this);
            _desktopWindow = VisualTreeUtils.GetParentObject<View.AiDesktopWindow>(this);
            CurtainContainCanvas.Width = _clientArea.ActualWidth;
            CurtainContainCanvas.Height = _clientArea.ActualHeight;
            
            
            CurtainCanvas.Width = _clientArea.ActualWidth;
            CurtainCanvas.Height = _clientArea.ActualHeight;
            Canvas.SetLeft(CurtainCanvas, 0);
            Canvas.SetTop(CurtainCanvas, 0);

            // GridBtns takes its Canvas.Left/Top from CurtainCanvas through bindings, so it
            // follows the rectangle whenever it is moved.
            Binding blCurtainCanvasTop = new Binding {Path = new PropertyPath(Canvas.TopProperty), Source = CurtainCanvas};
            GridBtns.SetBinding(Canvas.TopProperty, blCurtainCanvasTop);

            Binding blCurtainCanvasLeft = new Binding { Path = new PropertyPath(Canvas.LeftProperty), Source = CurtainCanvas };
            GridBtns.SetBinding(Canvas.LeftProperty, blCurtainCanvasLeft);
        }

        private void CurtainContainCanvas_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_isFrozen) return;
            if (Equals(e.Source, BtnCloseCurtain)) return;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                _mousePosition = ImagePosition.None;
                // A press on any other Canvas, including the container itself, starts no drag; a
                // press on CurtainCanvas or on a non-Canvas element proceeds.
                IInputElement el = Mouse.DirectlyOver;
                Canvas currentRoi;

                //按下时，判断是否点击工作区且是否是roi区域
                if (el is Canvas && !Equals(el, CurtainCanvas))
                {
                    _isCurtainMove = false;
                    return;
                }
                else
                {
                    currentRoi = CurtainCanvas;
                }
                _xOffset = e.GetPosition(currentRoi).X; //按下时的鼠标坐标x点
                _yOffset = e.GetPosition(currentRoi).Y; //按下时的鼠标坐标Y点
                _negativeXOffset = CurtainCanvas.Width - _xOffset;
                _negativeYOffset = CurtainCanvas.Height - _yOffset;

                // Example: a 500x300 rectangle gives zones of 100 and 60; a press at (50,20) is
                // LeftTop, at (480,150) is Right, and at (250,150) stays None and drags.
                _mouseZoneX = (int)(CurtainCanvas.Width / 5);
                _mouseZoneY = (int)(CurtainCanvas.Height / 5);
                if (_xOffset < _mouseZoneX)
                {
                    if (_yOffset >= _mouseZoneY && _negativeYOffset >= _mouseZoneY)
                    {
                        _mousePosition = ImagePosition.Left;
                    }
                    if (_yOffset < _mouseZoneY)
                    {
                        _mousePosition = ImagePosition.LeftTop;
                    }
                    if (_negativeYOffset < _mouseZoneY)
                    {
                        _mousePosition = ImagePosition.LeftBottom;
                    }
                }
                if (_negativeXOffset < _mouseZoneX)
                {
                    if (_yOffset >= _mouseZoneY && _negativeYOffset >= _mouseZoneY)
                    {
                        _mousePosition = ImagePosition.Right;
                    }
                    if (_yOffset < _mouseZoneY)
                    {
                        _mousePosition = ImagePosition.RigthTop;
                    }
                    if (_negativeYOffset < _mouseZoneY)
                    {
                        _mousePosition = ImagePosition.RightBottom;
                    }
                }
                if (_yOffset < _mouseZoneY && _xOffset >= _mouseZoneX && _negativeXOffset >= _mouseZoneX)
                {
                    _mousePosition = ImagePosition.Top;
                }
                if (_negativeYOffset < _mouseZoneY && _xOffset >= _mouseZoneX && _negativeXOffset >= _mouseZoneX)
                {
                    _mousePosition = ImagePosition.Bottom;
                }

                // Set for interior drags too; the move handler uses _mousePosition to tell
                // dragging from resizing.
                _isCurtainMove = true;
            }
        }

        private void CurtainContainCanvas_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if(_isFrozen)return;
            if (Equals(e.Source, BtnCloseCurtain)) return;
            if (_isCurtainMove && e.LeftButton == MouseButtonState.Pressed)
            {
                var currentCanvas = CurtainCanvas;
                var p = e.GetPosition(CurtainContainCanvas);
                // Capturing the container keeps move events coming when the pointer leaves the
                // rectangle mid-drag.
                Mouse.Capture(CurtainContainCanvas);

                double maxRight = CurtainContainCanvas.Width;
                double maxBottom = CurtainContainCanvas.Height;

                // Current edges; each resize case changes only the grabbed edges, and all four are
                // then passed on to set width and height.
                double left = Canvas.GetLeft(currentCanvas);
                double right = left + currentCanvas.Width;
                double top = Canvas.GetTop(currentCanvas);
                double bottom = top + currentCanvas.Height;

                switch (_mousePosition)
                {
                    case ImagePosition.None:
                        // Within 20 units of a container edge the rectangle snaps flush: with
                        // container width 1000, width 400 and x=585, 585+400+20 >= 1000 gives
                        // x=600; any x below 20, negatives included, becomes 0.
                        double x = p.X - _xOffset;
                        double y = p.Y - _yOffset;
                        x = x < 20 ? 0 : x;
                        y = y < 20 ? 0 : y;
                        if ((x + currentCanvas.Width + 20) >= CurtainContainCanvas.Width)
                        {
                            x = CurtainContainCanvas.Width - currentCanvas.Width;
                        }
                        if ((y + currentCanvas.Height + 20) >= CurtainContainCanvas.Height)
                        {
                            y = CurtainContainCanvas.Height - currentCanvas.Height;
                        }
                        Canvas.SetLeft(currentCanvas, x);
                        Canvas.SetTop(currentCanvas, y);
                        // Bottom edge more than 50 above _workCanvasHeight selects the first
                        // margin, otherwise the second, matching the rule in SetCurtainCanvasSize.
                        if (BtnCloseCurtain == null) return;
                        if ((y + currentCanvas.Height) < _workCanvasHeight - 50)
                        {
                            BtnCloseCurtain.Margin = new Thickness(0, 0, 0, -58);
                        }
                        else
                        {
                            BtnCloseCurtain.Margin = new Thickness(0, 0, 75, 10);
                        }
                        
                        // Dragging leaves the size unchanged, so the resize step below is skipped.
                        return;
                    case ImagePosition.Left:
                        // Clamped to 0, then pulled back so the width stays at least 300: with
                        // right=600 and a pointer-derived left of 350, left becomes 300.
                        left = p.X - _xOffset;
                        left = left < 0 ? 0 : left;
                        left = right - left < MinCurtainWidth ? right - MinCurtainWidth : left;
                        Canvas.SetLeft(currentCanvas, left);
                        break;
                    case ImagePosition.Right:
                        // Only the width changes for a right-edge move, so no SetLeft is needed;
                        // the right edge is clamped to the container, then pushed out to keep the
                        // minimum width.
                        right = p.X + _negativeXOffset;
                        right = right > maxRight ? maxRight : right;
                        right = right - left < MinCurtainWidth ? left + MinCurtainWidth : right;
                        break;
                    case ImagePosition.Top:
                        top = p.Y - _yOffset;
                        top = top < 0 ? 0 : top;
                        // Mirrors the left-edge rule: clamped to 0, then held at least
                        // MinCurtainHeight above the bottom.
                        top = bottom - top < MinCurtainHeight ? bottom - MinCurtainHeight : top;
                        Canvas.SetTop(currentCanvas, top);
                        break;
                    case ImagePosition.Bottom:
                        bottom = p.Y + _negativeYOffset;
                        bottom = bottom > maxBottom ? maxBottom : bottom;
                        bottom = bottom - top < MinCurtainHeight ? top + MinCurtainHeight : bottom;
                        break;
                    // Corner cases apply the same clamps as the two edges they combine.
                    case ImagePosition.LeftTop:
                        left = p.X - _xOffset;
                        left = left < 0 ? 0 : left;
                        left = right - left < MinCurtainWidth ? right - MinCurtainWidth : left;
                        Canvas.SetLeft(currentCanvas, left);

                        top = p.Y - _yOffset;
                        top = top < 0 ? 0 : top;
                        top = bottom - top < MinCurtainHeight ? bottom - MinCurtainHeight : top;
                        Canvas.SetTop(currentCanvas, top);
                        break;
                    case ImagePosition.LeftBottom:
                        left = p.X - _xOffset;
                        left = left < 0 ? 0 : left;
                        left = right - left < MinCurtainWidth ? right - MinCurtainWidth : left;
                        Canvas.SetLeft(currentCanvas, left);

                        bottom = p.Y + _negativeYOffset;
                        bottom = bottom > maxBottom ? maxBottom : bottom;
                        bottom = bottom - top < MinCurtainHeight ? top + MinCurtainHeight : bottom;
                        break;
                    case ImagePosition.RigthTop:
                        right = p.X + _negativeXOffset;
                        right = right > maxRight ? maxRight : right;
                        right = right - left < MinCurtainWidth ? left + MinCurtainWidth : right;

                        top = p.Y - _yOffset;
                        top = top < 0 ? 0 : top;
                        top = bottom - top < MinCurtainHeight ? bottom - MinCurtainHeight : top;
                        Canvas.SetTop(currentCanvas, top);
                        break;
                    case ImagePosition.RightBottom:
                        right = p.X + _negativeXOffset;
                        right = right > maxRight ? maxRight : right;
                        right = right - left < MinCurtainWidth ? left + MinCurtainWidth : right;

                        bottom = p.Y + _negativeYOffset;
                        bottom = bottom > maxBottom ? maxBottom : bottom;
                        bottom = bottom - top < MinCurtainHeight ? top + MinCurtainHeight : bottom;
                        break;
                }
                // bReset is false, so the reference height from the last SetVisible(true) is kept.
                SetCurtainCanvasSize(left, right, top, bottom, false);
                
                // Forces an immediate layout pass so the new size and position take effect before
                // the next move event.
                CurtainContainCanvas.UpdateLayout();
            }
        }

        private void CurtainContainCanvas_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Forwarded on every release, even when frozen or not dragging, because it runs before
            // those checks.
            _desktopWindow.InkCanvasPreviewMouseUp(null, e);
            if (_isFrozen) return;
            if (!_isCurtainMove) return;
            _isCurtainMove = false;
            // CaptureMode.None releases the capture taken in the move handler.
            Mouse.Capture(sender as Canvas, CaptureMode.None);
        }

        private void BtnCloseCurtain_OnClick(object sender, RoutedEventArgs e)
        {
            SetVisible(false);
        }

        #endregion
      
        /// <summary>
        /// 设置幕布框的大小
        /// </summary>
        /// <param name="x1"></param>
        /// <param name="x2"></param>
        /// <param name="y1"></param>
        /// <param name="y2"></param>
        /// <param name="bReset"></param>
        private void SetCurtainCanvasSize(double x1,double x2, double y1,double y2,bool bReset=false)
        {
            // Only width and height are set here; callers position the left/top edge with
            // Canvas.SetLeft/SetTop themselves.
            CurtainCanvas.Width = x2 - x1;
            CurtainCanvas.Height = y2 - y1;

            if (bReset)
            {
                _workCanvasHeight = y2 - y1;
            }
            // Example: with _workCanvasHeight 800, y2=700 is below 750 and gets the negative
            // bottom margin, while y2=760 gets the right/bottom margin.
            if ((y2) < _workCanvasHeight - 50)
            {
                BtnCloseCurtain.Margin = new Thickness(0, 0, 0, -58);
            }
            else
            {
                BtnCloseCurtain.Margin = new Thickness(0, 0, 75, 10);
            }
        }

        /// <summary>
        /// 外界调用的接口
        /// </summary>
        /// <param name="isVisible"></param>
        public void SetVisible(bool isVisible)
        {
            if (isVisible)
            {
                //设置幕布按客户区的大小创建幕布框
                SetCurtainCanvasSize(_clientArea.Margin.Left, _clientArea.ActualWidth, _clientArea.Margin.Top, _clientArea.ActualHeight, true);
                // Moves the rectangle back to the origin, since an earlier drag may have left it
                // elsewhere.
                Canvas.SetLeft(CurtainCanvas, 0);
                Canvas.SetTop(CurtainCanvas, 0);
                this.Visibility = Visibility.Visible;
                
            }
            else
            {
                // Collapsed removes the control from layout; size and position remain until the
                // next SetVisible(true) resets them.
                this.Visibility = Visibility.Collapsed;
            }
        }
    }
}
