using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace CliperService.Utils
{
    /// <summary>
    /// P/Invoke declarations for GDI region, device-context and bitmap calls.
    /// </summary>
    public class Gdi32ImportUtils
    {
        /// <summary>
        /// Mode passed to CombineRgn to subtract the second source region from the first.
        /// </summary>
        public static int RGN_DIFF = 4;

        /// <summary>
        /// Raster operation for BitBlt that copies the source pixels directly.
        /// </summary>
        public const int SRCCOPY = 0x00CC0020;

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateRectRgn(int x1, int y1, int x2, int y2);

        /// <summary>
        /// This declaration takes region handles as int rather than IntPtr.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int CombineRgn(int hrgnDst, int hrgnSrc1, int hrgnSrc2, int iMode);

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(
            IntPtr hdc, // handle to DC
            int index  // index of capability
        );

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hObject, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hObjectSource, int nXSrc, int nYSrc, int dwRop);


      

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hDC);

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report why the delete failed.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateRoundRectRgn(int x1, int y1, int x2, int y2, int width, int height);
    }
}
