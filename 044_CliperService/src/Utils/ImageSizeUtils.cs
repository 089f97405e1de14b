using System;
using System.Runtime.InteropServices;

namespace CliperService.Utils
{
    public class ImageSizeUtils
    {
        /// <summary>The screen's device context (user32; MelroRex.LaunchUtils' User32ImportUtils has no GetDC).</summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        /// <summary>
        /// 像素转换成毫米
        /// </summary>
        /// <param name="pixel"></param>
        /// <returns></returns>
        public static double PixelConvertMillimetre(double pixel)
        {
            //当用户没有设置桌面显示的 DPI 值时，其为 96 DPI。
            int iDpi = Gdi32ImportUtils.GetDeviceCaps(GetDC(IntPtr.Zero), 88);
            // Index 88 is the horizontal logical-pixels-per-inch capability; at 96 DPI, 96 px
            // gives 25.4, rounded up to 26 mm.
            return Math.Ceiling(pixel / iDpi * 25.4);
        }

        /// <summary>
        /// 毫米转换成像素
        /// </summary>
        /// <param name="millimetre"></param>
        /// <returns></returns>
        public static double MillimetreConvertPixel(double millimetre)
        {
            //当用户没有设置桌面显示的 DPI 值时，其为 96 DPI。
            int iDpi = Gdi32ImportUtils.GetDeviceCaps(GetDC(IntPtr.Zero), 88);
            // The same DPI query in reverse; at 96 DPI, 10 mm gives 37.8, rounded up to 38 px.
            return Math.Ceiling(millimetre * iDpi / 25.4);
        }
    }
}
