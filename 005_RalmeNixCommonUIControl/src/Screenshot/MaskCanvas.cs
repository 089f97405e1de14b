using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.CommonUIControl.QuestionControl.ImageResizing;

namespace RalmeNix.CommonUIControl.Screenshot
{
    /// <summary>
    /// The surface of the capture window: it shades the screen outside the selection, lets the
    /// user drag out a region (or move it by dragging inside it) and shows the OK/Cancel bar
    /// under it. A double click inside the region or OK accepts it; Cancel, Esc or a right click
    /// cancels.
    /// </summary>
    public class MaskCanvas : Canvas
    {
        private readonly PuncturedRect _mask;
        private readonly IndicatorObject _indicator;
        private readonly ScreenshotToolBar _toolBar;
        private Point? _dragStart;
        private bool _moving;

        public MaskCanvas()
        {
            Background = System.Windows.Media.Brushes.Transparent;
            Cursor = Cursors.Cross;
            _mask = new PuncturedRect { Fill = Config.MaskWindowBlack, IsHitTestVisible = false };
            Children.Add(_mask);
            _indicator = new IndicatorObject(this)
            {
                BorderBrush = Config.SelectionBorderBrush,
                BorderThickness = Config.SelectionBorderThickness,
                Visibility = Visibility.Collapsed,
                Cursor = Cursors.SizeAll
            };
            Children.Add(_indicator);
            _toolBar = new ScreenshotToolBar { Visibility = Visibility.Collapsed };
            _toolBar.OnBtnOK += (s, e) => Accept();
            _toolBar.OnBtnCancel += (s, e) => Cancel();
            Children.Add(_toolBar);
            SizeChanged += (s, e) => _mask.RectExterior = new Rect(0, 0, ActualWidth, ActualHeight);
        }

        /// <summary>
        /// The selected region in this canvas' coordinates; empty until the user selects.
        /// </summary>
        public Rect SelectionRegion { get; private set; } = Rect.Empty;

        /// <summary>
        /// Raised with the accepted region.
        /// </summary>
        public event EventHandler<RegionEventArgs> RegionSelected;

        /// <summary>
        /// Raised when the user cancels.
        /// </summary>
        public event EventHandler Cancelled;

        /// <summary>
        /// Shows an initial selection of the given size in the middle of the canvas.
        /// </summary>
        public void SetDefaultRegion(Size size)
        {
            var width = Math.Min(size.Width, ActualWidth);
            var height = Math.Min(size.Height, ActualHeight);
            _indicator.Visibility = Visibility.Visible;
            _indicator.Resize(new Rect((ActualWidth - width) / 2, (ActualHeight - height) / 2, width, height));
        }

        /// <summary>
        /// Called by the selection box whenever it is resized or moved.
        /// </summary>
        internal void UpdateSelectionRegion(Rect region)
        {
            SelectionRegion = region;
            _mask.RectInterior = region;
            if (region.Width < 1 || region.Height < 1)
            {
                _toolBar.Visibility = Visibility.Collapsed;
                return;
            }
            _toolBar.Visibility = Visibility.Visible;
            var left = Math.Max(0, region.Right - _toolBar.Width);
            var top = region.Bottom + _toolBar.Height + 4 > ActualHeight ? Math.Max(0, region.Top - _toolBar.Height - 4) : region.Bottom + 4;
            SetLeft(_toolBar, left);
            SetTop(_toolBar, top);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (IsInToolBar(e.OriginalSource as DependencyObject)) return;
            var position = e.GetPosition(this);
            if (e.ClickCount == 2 && SelectionRegion.Contains(position))
            {
                Accept();
                return;
            }
            _moving = !SelectionRegion.IsEmpty && SelectionRegion.Contains(position);
            _dragStart = position;
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragStart == null || e.LeftButton != MouseButtonState.Pressed) return;
            var position = e.GetPosition(this);
            if (_moving)
            {
                var offset = new Point(position.X - _dragStart.Value.X, position.Y - _dragStart.Value.Y);
                var region = SelectionRegion;
                // The region stays inside the canvas.
                offset.X = Math.Max(-region.Left, Math.Min(offset.X, ActualWidth - region.Right));
                offset.Y = Math.Max(-region.Top, Math.Min(offset.Y, ActualHeight - region.Bottom));
                _indicator.Move(offset);
                _dragStart = new Point(_dragStart.Value.X + offset.X, _dragStart.Value.Y + offset.Y);
                return;
            }
            _indicator.Visibility = Visibility.Visible;
            _indicator.Resize(new Rect(_dragStart.Value, position));
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            _dragStart = null;
            _moving = false;
            if (IsMouseCaptured) ReleaseMouseCapture();
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            Cancel();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Escape) Cancel();
            else if (e.Key == Key.Enter) Accept();
        }

        private bool IsInToolBar(DependencyObject source)
        {
            while (source != null)
            {
                if (ReferenceEquals(source, _toolBar)) return true;
                source = System.Windows.Media.VisualTreeHelper.GetParent(source);
            }
            return false;
        }

        private void Accept()
        {
            if (SelectionRegion.IsEmpty || SelectionRegion.Width < 1 || SelectionRegion.Height < 1) return;
            RegionSelected?.Invoke(this, new RegionEventArgs(SelectionRegion));
        }

        private void Cancel()
        {
            Cancelled?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The region the user accepted on a MaskCanvas.
    /// </summary>
    public class RegionEventArgs : EventArgs
    {
        public RegionEventArgs(Rect region)
        {
            Region = region;
        }

        public Rect Region { get; private set; }
    }
}
