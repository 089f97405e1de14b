/*
 * Turns a content control into a box that the user can drag with the left mouse button inside its
 * parent element. On load the control takes its parent's full size. Its original alignment and
 * margin are then reapplied as a Canvas position for the templated border, so the box starts where
 * normal layout would have placed it. Mouse handlers on the border move it by the cursor's
 * movement, clamped to the canvas. A parent resize resizes the canvas and pulls the border back
 * inside. The template parts must be found before the Loaded event, or no dragging is wired up.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;//VisualTreeHelper设置、获取依附属性
namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// The template must contain a Canvas and a Border with these names; OnApplyTemplate looks both
    /// up, and the drag logic moves the Border on the Canvas.
    /// </summary>
    [TemplatePart(Name = CanvasTemplatePartName, Type = typeof(Canvas))]
    [TemplatePart(Name = BorderTemplatePartName, Type = typeof(Border))]
    public class AiDropBox : ContentControl
    {
        /// <summary>
        /// 部件名称
        /// </summary>
        private const string CanvasTemplatePartName = "canvasBG";//画布
        private const string BorderTemplatePartName = "border";//边界
        private Canvas _canvas;
        private Border _border;
        #region 全局变量

        /// <summary>
        /// Current Canvas.Left and Canvas.Top of the border, kept between mouse moves so each move
        /// adds only its own delta; reread from the canvas by Init and on parent resize.
        /// </summary>
        private double _canvasLeft ;
        private double _canvasTop ;
        /// <summary>
        /// Visual parent found on load; its actual size becomes the size of this control and of the
        /// canvas.
        /// </summary>
        private FrameworkElement _parentPanel;
        /// <summary>
        /// Alignments captured before Init, which maps them to a starting canvas position for the
        /// border.
        /// </summary>
        private HorizontalAlignment _oriHorizontalAlignment;
        private VerticalAlignment _oriVerticalAlignment;
        /// <summary>
        /// Set after the first complete load so a later Loaded event does not subscribe the
        /// handlers again or reapply the margin.
        /// </summary>
        private bool _isLoad;
        #endregion

        /// <summary>
        /// Corner radius exposed as a dependency property for the template; defaults to 0.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(AiDropBox), new PropertyMetadata(new CornerRadius(0)));
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public static readonly DependencyProperty ExBorderVisibleProperty =
DependencyProperty.Register("ExBorderVisible", typeof(Visibility), typeof(AiDropBox), new PropertyMetadata(Visibility.Visible));

        public Visibility ExBorderVisible
        {
            get { return (Visibility)GetValue(ExBorderVisibleProperty); }
            set { SetValue(ExBorderVisibleProperty, value); }
        }
        static AiDropBox()
        {
            // Points the default style key at this type so WPF applies the style, and with it the
            // template holding the named parts, defined for AiDropBox.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AiDropBox), new FrameworkPropertyMetadata(typeof(AiDropBox)));
        }
        /// <summary>
        /// 原始边距
        /// </summary>
        private Thickness _oriMarin = new Thickness(0);
        public AiDropBox()
        {
            Loaded += AiDropBox_Loaded;
        }
       

        private void AiDropBox_Loaded(object sender, RoutedEventArgs e)
        {
          
            // Without the Border part there is nothing to drag, so loading stops here; _isLoad
            // stays false and a later Loaded event can try again.
            if (_border == null)
            {
                return;
            }
            if (_isLoad)
            {
                return;
            }
            

            _parentPanel = VisualTreeHelper.GetParent(this) as FrameworkElement;
            if (_parentPanel != null)
            {
                _parentPanel.SizeChanged += _parentPanel_SizeChanged;
            }

            // The original margin is saved and cleared so the control can fill its parent; Init
            // applies it instead as an offset of the border inside the canvas.
            _oriMarin = Margin;
            Margin = new Thickness(0);
            _oriHorizontalAlignment = this.HorizontalAlignment;
            _oriVerticalAlignment = this.VerticalAlignment;
            // Init runs before the mouse handlers are attached, so _canvasLeft and _canvasTop
            // already hold the border's starting position when the first drag arrives.
            Init();
            _border.PreviewMouseLeftButtonDown += _border_PreviewMouseLeftButtonDown;
            _border.PreviewMouseMove += _border_PreviewMouseMove;
            _border.PreviewMouseLeftButtonUp += _border_PreviewMouseLeftButtonUp;
            _isLoad = true;
        }

        /// <summary>
        /// Cursor positions relative to this control; because the control fills the parent and does
        /// not move, their difference is the cursor movement of one mouse-move step.
        /// </summary>
        private Point _basePoint;//移动点
        private Point _movePoint;//移动点
        /// <summary>
        /// True once a move changed the position during the current press; the button-up handler
        /// uses it to mark the event handled.
        /// </summary>
        private bool _moved;
        private bool _mouseDown;
        private void _border_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _basePoint = e.GetPosition(this);
            _movePoint = e.GetPosition(this);
            _mouseDown = true;
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        private void _border_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Ignores moves with no change in position and moves not preceded by a press on the
            // border.
            if (e.GetPosition(this) == _movePoint||!_mouseDown)
            {
                return;
            }
            if (e.MouseDevice.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
            {
                return;
            }
            // Capturing keeps move events coming to the border when the cursor outruns it or
            // leaves it.
            _border.CaptureMouse();

            _movePoint = e.GetPosition(this);
            
            // When the stored left is already past the rightmost allowed position, for example
            // after the canvas shrank, the border snaps to the left edge instead of moving.
            if (_canvasLeft <= _canvas.Width -_border.ActualWidth)
            {
                if (Math.Abs(_movePoint.X - _basePoint.X ) > 0)
                {
                    _moved = true;
                }

                // Example: _canvasLeft 100, base X 40 and new X 55 give 115; with canvas width 800
                // and border width 200 the result is then clamped to the range 0 to 600.
                _canvasLeft = _canvasLeft + _movePoint.X - _basePoint.X;

                if (_canvasLeft<0)
                {
                    _canvasLeft = 0;
                }
                if (_canvasLeft>_canvas.Width -_border.ActualWidth)
                {
                    _canvasLeft = _canvas.Width -_border.ActualWidth;
                }
                Canvas.SetLeft(_border, _canvasLeft);
            }
            else
            {
                _canvasLeft = 0;
                Canvas.SetLeft(_border, _canvasLeft);
            }
            // Vertical movement follows the same steps, clamped to 0 and canvas height minus
            // border height; a negative stored top is reset to 0.
            if (_canvasTop >= 0)
            {
                if (Math.Abs(_movePoint.Y - _basePoint.Y) >0)
                {
                    _moved = true;
                }
                _canvasTop = _canvasTop + _movePoint.Y - _basePoint.Y;
                if (_canvasTop<0)
                {
                    _canvasTop = 0;
                }
                if (_canvasTop > _canvas.Height - _border.ActualHeight)
                {
                    _canvasTop = _canvas.Height - _border.ActualHeight;
                }
                Canvas.SetTop(_border, _canvasTop);
            }
            else
            {
                _canvasTop = 0;
                Canvas.SetTop(_border, _canvasTop);
            }
            
            // Both points are reset to the current position so the next move adds only the
            // movement since this one.
            _basePoint = e.GetPosition(this);
            _movePoint = e.GetPosition(this);

        }
        /// <summary>
        /// 解除鼠标捕获
        /// </summary>
        private void _border_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _border.ReleaseMouseCapture();
            // Marking the release handled after a real move keeps controls inside the border from
            // treating the drag as a click; the flags are then reset for the next press.
            e.Handled = _moved;
            _moved = false;
            _mouseDown = false;
        }

        
       
        /// <summary>
        /// 窗口大小改变
        /// </summary>
        private void _parentPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resizes that arrive before the Canvas part is found are ignored.
            if (_canvas==null)
            {
                return;
            }

            // Canvas and control follow the parent's new size; the border keeps its position
            // unless it now overhangs the right or bottom edge, in which case its far edge is
            // moved back to meet the parent's edge.
            _canvas.Width = _parentPanel.ActualWidth;
            _canvas.Height = _parentPanel.ActualHeight;
            Width = _parentPanel.ActualWidth;
            Height = _parentPanel.ActualHeight;

            _canvasLeft = Canvas.GetLeft(_border);
            _canvasTop = Canvas.GetTop(_border);

            if (_canvasLeft > _parentPanel.ActualWidth - _border.ActualWidth)
            {
                _canvasLeft = _parentPanel.ActualWidth - _border.ActualWidth;
                Canvas.SetLeft(_border, _canvasLeft);
               
            }
            if (_canvasTop > _parentPanel.ActualHeight - _border.ActualHeight)
            {
                _canvasTop = _parentPanel.ActualHeight - _border.ActualHeight;
                Canvas.SetTop(_border, _canvasTop);
              
            }
        }


        /// <summary>
        /// Either part can be null if the template lacks it; the load, resize and Init code check
        /// for that.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _canvas = GetTemplateChild(CanvasTemplatePartName) as Canvas;
            _border = GetTemplateChild(BorderTemplatePartName) as Border;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // Init needs the parent and both template parts; otherwise the border keeps whatever
            // canvas position the template gave it.
            if (_parentPanel == null || _canvas == null || _border == null)
            {
                return;
            }
            _canvas.Width = _parentPanel.ActualWidth;
            _canvas.Height = _parentPanel.ActualHeight;
            // An explicit Width wins; when it is unset (NaN) the measured ActualWidth is used.
            double width = double.IsNaN(_border.Width) ? _border.ActualWidth : _border.Width;
            switch (_oriHorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    Canvas.SetLeft(_border, _oriMarin.Left);
                    break;
                case HorizontalAlignment.Right:
                    Canvas.SetLeft(_border, _canvas.Width - width - _oriMarin.Right);
                    break;
                case HorizontalAlignment.Center:
                    // Centered placement shifts by half the margin difference: canvas width 800,
                    // border width 200, left margin 20 and right margin 0 give (800 - 200 + 20 -
                    // 0) / 2 = 310. Stretch falls to default and leaves Canvas.Left unset.
                    Canvas.SetLeft(_border, (_canvas.Width - width + _oriMarin.Left - _oriMarin.Right) / 2);
                    break;
                default:
                    break;
            }
            double height= double.IsNaN(_border.Height) ? _border.ActualHeight : _border.Height;
            switch (_oriVerticalAlignment)
            {
                case VerticalAlignment.Top:
                    Canvas.SetTop(_border, _oriMarin.Top);
                    break;

                case VerticalAlignment.Bottom:
                    Canvas.SetTop(_border, _canvas.Height - height - _oriMarin.Bottom);
                    break;
                case VerticalAlignment.Center:
                    Canvas.SetTop(_border, (_canvas.Height - height + _oriMarin.Top - _oriMarin.Bottom) / 2);
                    break;
                default:
                    break;
            }
            // The canvas is pinned to the top left so its coordinate origin matches the parent's.
            _canvas.HorizontalAlignment = HorizontalAlignment.Left;
            _canvas.VerticalAlignment = VerticalAlignment.Top;
            _canvasLeft = Canvas.GetLeft(_border);
            _canvasTop = Canvas.GetTop(_border);
            Width = _parentPanel.ActualWidth;
            Height = _parentPanel.ActualHeight;
            // With a null background, empty parts of the canvas are not hit-tested, so clicks
            // outside the border pass through to what lies underneath.
            _canvas.Background = null;
        }
    }
}
