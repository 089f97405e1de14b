/*
 * Turns a Viewbox sitting in a Canvas into a magnifier. A click zooms one ratio step and centres
 * the clicked point, and a drag pans the enlarged Viewbox inside its canvas. The handlers share
 * state: button-down sets _isDrag and records grab offsets, mouse-move sets _isDragging, and
 * button-up clears both, so releasing after a drag does not zoom. Ratio, index and frozen flag
 * come from the MagnifyConfigViewModel. SourceSize must be set before use, since every size and
 * limit is derived from it. SetViewbox hooks the handlers, and Remove and Dispose unhook them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalmeNix.TeacherCenter.ViewModel.SubView;

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    /// <summary>
    /// 放大镜管理类
    /// </summary>
    public class MagnifyGlass
    {
        #region 字段
        /// <summary>
        /// 工具配置
        /// </summary>
        private readonly MagnifyConfigViewModel _config;

        /// <summary>
        /// 鼠标按下，可拖动
        /// </summary>
        private bool _isDrag;

        /// <summary>
        /// 正在拖动
        /// </summary>
        private bool _isDragging;
        /// <summary>
        /// X偏移
        /// </summary>
        private double _xOffset;
        /// <summary>
        /// Y偏移
        /// </summary>
        private double _yOffset;
        /// <summary>
        /// X起始位置
        /// </summary>
        private double _x;
        /// <summary>
        /// Y起始位置
        /// </summary>
        private double _y;
        /// <summary>
        /// 宿主Viewbox
        /// </summary>
        private Viewbox _clientViewbox;
        /// <summary>
        /// 宿主Viewbox原始尺寸
        /// </summary>
        public Size SourceSize { get; set; }
        #endregion
        #region 构造方法
        /// <summary>
        /// Holds the ratio last applied by ViewCanvas_Change. Comparing it with the config's ratio
        /// tells whether the offsets need rescaling.
        /// </summary>
        private double _currentRatio = 1;
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="vb">宿主Viewbox</param>
        /// <param name="config">工具配置</param>
        public MagnifyGlass(Viewbox vb, MagnifyConfigViewModel config)
        {
            _config = config;
            // This makes the first click apply the current ratio without stepping it up.
            config.NewValueWorked = false;
            this.SetViewbox(vb);
        }

        /// <summary>
        /// PreviewMouseLeftButtonUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void containCanvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_config.IsFrozen)
                return;
            _isDrag = false;
            // Releasing after a drag only ends the drag.
            if (_isDragging)
            {
                _isDragging = false;
                return;
            }
            // After the first click, each further click raises CurrentRatioIndex by one, up to 9.
            // At 9 the click does nothing. The offsets are divided by the old ratio to turn a
            // point on the enlarged box into source units: at ratio 2, 400 becomes 200.
            if (_config.NewValueWorked)
            {
                if (_config.CurrentRatioIndex < 9)
                {
                    _config.CurrentRatioIndex = _config.CurrentRatioIndex + 1;
                    _xOffset /= _currentRatio;
                    _yOffset /= _currentRatio;
                }
                else
                {
                    return;
                }
            }
            // The box is resized to the new ratio before ViewCanvas_Change positions it from the
            // offsets.
            Reset();
            ViewCanvas_Change(sender, e.GetPosition(_clientViewbox), false);
            _config.NewValueWorked = true;
            _config.LastWorkedIndex = _config.CurrentRatioIndex;
        }
        /// <summary>
        /// 拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void containCanvas_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_config.IsFrozen)
                return;
            // Panning happens only between button-down and button-up while the left button is
            // held.
            if (!_isDrag || e.LeftButton != MouseButtonState.Pressed)
                return;
            var ratio = _config.CurrentRatio;
            _isDragging = true;
            var vb = sender as Viewbox;
            if (vb != null)
            {
                var bcanvas = vb.Parent as Canvas;
                if (bcanvas != null)
                {
                    // Subtracting the grab offset keeps the grabbed point under the cursor.
                    var left = e.GetPosition(bcanvas).X - _xOffset;
                    var top = e.GetPosition(bcanvas).Y - _yOffset;
                    // When the scaled width minus |left| fits inside the canvas, the right edge
                    // would show, so a negative left is pinned there. With source 1000, ratio 2
                    // and canvas 1000, left -1200 gives 800 ≤ 1000, so left becomes 1000-2000 =
                    // -1000.
                    if (SourceSize.Width * ratio - Math.Abs(left) <= bcanvas.ActualWidth)
                    {
                        if (left < 0)
                            left = bcanvas.ActualWidth - SourceSize.Width * ratio;
                    }
                    if (SourceSize.Height * ratio - Math.Abs(top) <= bcanvas.ActualHeight)
                    {
                        if (top < 0)
                            top = bcanvas.ActualHeight - SourceSize.Height * ratio;
                    }
                    // Positive values become 0 so the left and top edges never come inside the
                    // canvas. _x and _y keep the final position.
                    Canvas.SetLeft(vb, left > 0 ? 0 : left);
                    Canvas.SetTop(vb, top > 0 ? 0 : top);
                    _x = left > 0 ? 0 : left;
                    _y = top > 0 ? 0 : top;
                }
            }
        }

        /// <summary>
        /// PreviewMouseLeftButtonDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void containCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_config.IsFrozen)
                return;
            // CaptureMode.None releases any mouse capture.
            Mouse.Capture(_clientViewbox, CaptureMode.None);
            if (e.LeftButton != MouseButtonState.Pressed)
                return;
            _isDrag = true;
            var vb = sender as Viewbox;
            if (vb != null)
            {
                // The grab offset is the press point inside the box minus its margin.
                _xOffset = e.GetPosition(vb).X - vb.Margin.Left;
                _yOffset = e.GetPosition(vb).Y - vb.Margin.Top;
            }
            // If the config ratio changed since it was last applied, the offsets are converted to
            // source units with the old ratio.
            if (Math.Abs(_config.CurrentRatio - _currentRatio) > 0.0000001)
            {
                _xOffset /= _currentRatio;
                _yOffset /= _currentRatio;
            }
        }
        /// <summary>
        /// 重设Viewbox
        /// </summary>
        /// <param name="vb"></param>
        public void SetViewbox(Viewbox vb)
        {

            // The previous box is unhooked first, so the handlers are never attached twice.
            if (_clientViewbox != null)
            {
                _clientViewbox.Stretch = Stretch.None;
                _clientViewbox.MouseLeftButtonDown -= containCanvas_PreviewMouseLeftButtonDown;
                _clientViewbox.MouseMove -= containCanvas_PreviewMouseMove;
                _clientViewbox.MouseLeftButtonUp -= containCanvas_PreviewMouseLeftButtonUp;
            }
            _clientViewbox = vb;

            _clientViewbox.MouseLeftButtonDown += containCanvas_PreviewMouseLeftButtonDown;
            _clientViewbox.MouseMove += containCanvas_PreviewMouseMove;
            _clientViewbox.MouseLeftButtonUp += containCanvas_PreviewMouseLeftButtonUp;
            _clientViewbox.AllowDrop = true;

        }
        /// <summary>
        /// 重置Viewbox大小
        /// </summary>
        public void Reset(double dRatio = Double.NaN)
        {
            if (_clientViewbox == null)
                return;
            // NaN means the config ratio is used; an explicit dRatio overrides it. For example,
            // 800x600 at 1.5 gives 1200x900.
            _clientViewbox.Width = double.IsNaN(dRatio) ? SourceSize.Width * _config.CurrentRatio
                : SourceSize.Width * dRatio;
            _clientViewbox.Height = double.IsNaN(dRatio) ? SourceSize.Height * _config.CurrentRatio
                : SourceSize.Height * dRatio;
        }

        /// <summary>
        /// 清除状态
        /// </summary>
        public void Remove()
        {
            // The box moves back to the origin at 1x and the index goes to 2. The reference is
            // kept, so SetViewbox can hook it again.
            Canvas.SetLeft(_clientViewbox, 0);
            Canvas.SetTop(_clientViewbox, 0);
            Reset(_currentRatio = 1);
            _config.CurrentRatioIndex = 2;
            _clientViewbox.Stretch = Stretch.None;
            _clientViewbox.MouseLeftButtonDown -= containCanvas_PreviewMouseLeftButtonDown;
            _clientViewbox.MouseMove -= containCanvas_PreviewMouseMove;
            _clientViewbox.MouseLeftButtonUp -= containCanvas_PreviewMouseLeftButtonUp;
        }

        /// <summary>
        /// 销毁当前界面
        /// </summary>
        public void Dispose()
        {
            // After this, Reset returns early because _clientViewbox is null.
            _clientViewbox.MouseLeftButtonDown -= containCanvas_PreviewMouseLeftButtonDown;
            _clientViewbox.MouseMove -= containCanvas_PreviewMouseMove;
            _clientViewbox.MouseLeftButtonUp -= containCanvas_PreviewMouseLeftButtonUp;
            _clientViewbox = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// ViewCanvas位置改变
        /// </summary>
        private void ViewCanvas_Change(object sender, Point p, bool isPad = false)
        {
            if (_config.IsFrozen)
                return;
            var vb = sender as Viewbox;
            if (vb == null) return;

            // The point at the offset is centred, then kept within [(1-ratio)·width, 0]. With
            // width 1000 and ratio 2: offset 300 gives -100, which is kept; offset 100 gives 300,
            // which becomes 0; offset 900 gives -1300, which becomes -1000.
            _x = SourceSize.Width / 2.0d - _xOffset * _config.CurrentRatio;
            if ((1.0d - _config.CurrentRatio) * SourceSize.Width - _x > 0.0000001)
            {
                _x = (1.0d - _config.CurrentRatio) * SourceSize.Width;
            }
            else if (_x > 0.0000001)
            {
                _x = 0;
            }
            Canvas.SetLeft(vb, _x);

            // The same centring and limits apply vertically.
            _y = SourceSize.Height / 2.0d - _yOffset * _config.CurrentRatio;
            if ((1.0d - _config.CurrentRatio) * SourceSize.Height - _y > 0.0000001)
            {
                _y = (1.0d - _config.CurrentRatio) * SourceSize.Height;
            }
            else if (_y > 0.0000001)
            {
                _y = 0;
            }
            Canvas.SetTop(vb, _y);

            // The ratio now applied is recorded so later clicks and presses can rescale the
            // offsets.
            _currentRatio = _config.CurrentRatio;
        }
        #endregion
    }
}
