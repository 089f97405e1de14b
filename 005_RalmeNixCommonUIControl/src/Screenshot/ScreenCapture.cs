using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace RalmeNix.CommonUIControl.Screenshot
{
    /// <summary>
    /// The screenshot the rich-text tool bars insert: StartCapture freezes the whole screen into a
    /// full-screen top-most window (MaskWindow) where the user selects a region. ScreenCaptured
    /// hands the region's bitmap on; ScreenCaptureCancelled tells that the user cancelled or the
    /// time ran out.
    /// </summary>
    public class ScreenCapture
    {
        private MaskWindow _maskWindow;

        public event EventHandler<ScreenCapturedEventArgs> ScreenCaptured;

        public event EventHandler ScreenCaptureCancelled;

        public void StartCapture(int timeOutSeconds)
        {
            StartCapture(timeOutSeconds, null);
        }

        /// <summary>
        /// Opens the capture window. After timeOutSeconds without a result (0: no limit) the capture
        /// is cancelled; defaultSize, when given, is the size of the selection shown at the start.
        /// </summary>
        public void StartCapture(int timeOutSeconds, Size? defaultSize)
        {
            _maskWindow = new MaskWindow(this);
            _maskWindow.Show(timeOutSeconds, defaultSize);
        }

        internal void OnScreenCaptured(BitmapSource bmp)
        {
            CloseMaskWindow();
            ScreenCaptured?.Invoke(this, new ScreenCapturedEventArgs(bmp));
        }

        internal void OnScreenCaptureCancelled()
        {
            CloseMaskWindow();
            ScreenCaptureCancelled?.Invoke(this, EventArgs.Empty);
        }

        private void CloseMaskWindow()
        {
            if (_maskWindow == null) return;
            var window = _maskWindow;
            _maskWindow = null;
            window.CloseSilently();
        }

        /// <summary>
        /// Copies the whole virtual screen (all monitors) into a frozen bitmap, in device pixels.
        /// </summary>
        internal static BitmapSource CopyScreen()
        {
            var bounds = System.Windows.Forms.SystemInformation.VirtualScreen;
            using (var bitmap = new System.Drawing.Bitmap(bounds.Width, bounds.Height))
            {
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen(bounds.X, bounds.Y, 0, 0, bounds.Size);
                }
                var hBitmap = bitmap.GetHbitmap();
                try
                {
                    var source = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());
                    source.Freeze();
                    return source;
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
    }

    /// <summary>
    /// The full-screen window of a capture: the frozen screen as its background, a MaskCanvas on it.
    /// </summary>
    internal class MaskWindow : Window
    {
        private readonly ScreenCapture _owner;
        private readonly MaskCanvas _canvas;
        private BitmapSource _screen;
        private DispatcherTimer _timer;
        private bool _done;

        public MaskWindow(ScreenCapture owner)
        {
            _owner = owner;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            Left = SystemParameters.VirtualScreenLeft;
            Top = SystemParameters.VirtualScreenTop;
            Width = SystemParameters.VirtualScreenWidth;
            Height = SystemParameters.VirtualScreenHeight;
            _canvas = new MaskCanvas { Focusable = true };
            _canvas.RegionSelected += Canvas_RegionSelected;
            _canvas.Cancelled += (s, e) => Finish(null);
            Content = _canvas;
            Closed += (s, e) => Finish(null);
        }

        public void Show(int timeOutSeconds, Size? defaultSize)
        {
            _screen = ScreenCapture.CopyScreen();
            Background = new ImageBrush(_screen) { Stretch = Stretch.Fill };
            Show();
            Activate();
            _canvas.Focus();
            if (defaultSize.HasValue)
            {
                _canvas.UpdateLayout();
                _canvas.SetDefaultRegion(defaultSize.Value);
            }
            if (timeOutSeconds > 0)
            {
                _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(timeOutSeconds) };
                _timer.Tick += (s, e) => Finish(null);
                _timer.Start();
            }
        }

        /// <summary>
        /// Closes the window without reporting anything more.
        /// </summary>
        public void CloseSilently()
        {
            _done = true;
            _timer?.Stop();
            Close();
        }

        private void Canvas_RegionSelected(object sender, RegionEventArgs e)
        {
            // The region is in window units; the frozen screen is in device pixels.
            var scaleX = _screen.PixelWidth / ActualWidth;
            var scaleY = _screen.PixelHeight / ActualHeight;
            var x = (int)Math.Round(e.Region.X * scaleX);
            var y = (int)Math.Round(e.Region.Y * scaleY);
            var width = Math.Min((int)Math.Round(e.Region.Width * scaleX), _screen.PixelWidth - x);
            var height = Math.Min((int)Math.Round(e.Region.Height * scaleY), _screen.PixelHeight - y);
            if (width <= 0 || height <= 0) return;
            var cropped = new CroppedBitmap(_screen, new Int32Rect(x, y, width, height));
            cropped.Freeze();
            Finish(cropped);
        }

        private void Finish(BitmapSource bmp)
        {
            if (_done) return;
            _done = true;
            _timer?.Stop();
            if (bmp != null) _owner.OnScreenCaptured(bmp);
            else _owner.OnScreenCaptureCancelled();
            if (IsVisible) Close();
        }
    }
}
