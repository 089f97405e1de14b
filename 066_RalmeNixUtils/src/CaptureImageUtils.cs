using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MelroRex.LaunchUtils.DllImportUtils;

namespace RalmeNix.Utils
{
    /// <summary>Pictures of the screen and of windows.</summary>
    public static class CaptureImageUtils
    {
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>The whole primary screen.</summary>
        public static System.Drawing.Image CaptureScreen()
        {
            var bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            var bitmap = new Bitmap(bounds.Width, bounds.Height);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.CopyFromScreen(bounds.Left, bounds.Top, 0, 0, bounds.Size);
            }
            return bitmap;
        }

        /// <summary>The window as it draws itself, at its own size.</summary>
        public static System.Drawing.Image CaptureWindow(IntPtr handle)
        {
            var rect = new User32ImportUtils.RECT();
            User32ImportUtils.GetWindowRect(handle, ref rect);
            return CaptureWindow(handle, rect.right - rect.left, rect.bottom - rect.top);
        }

        /// <summary>The window as it draws itself, in a picture of the given size.</summary>
        public static System.Drawing.Image CaptureWindow(IntPtr handle, int width, int height)
        {
            var bitmap = new Bitmap(Math.Max(width, 1), Math.Max(height, 1));
            using (var graphics = Graphics.FromImage(bitmap))
            {
                var hdc = graphics.GetHdc();
                try
                {
                    User32ImportUtils.PrintWindow(handle, hdc, 0);
                }
                finally
                {
                    graphics.ReleaseHdc(hdc);
                }
            }
            return bitmap;
        }

        /// <summary>The bitmap as a frozen WPF picture.</summary>
        public static ImageSource ChangeBitmapToImageSource(Bitmap bitmap)
        {
            var handle = bitmap.GetHbitmap();
            try
            {
                var source = Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                source.Freeze();
                return source;
            }
            finally
            {
                DeleteObject(handle);
            }
        }
    }
}
