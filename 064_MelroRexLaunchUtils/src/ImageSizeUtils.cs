using System;
using System.Drawing;

namespace MelroRex.LaunchUtils
{
    /// <summary>Millimetres and screen pixels at the screen's DPI (96 when it can't be read), rounded up.</summary>
    public static class ImageSizeUtils
    {
        public static double PixelConvertMillimetre(double pixel)
        {
            return Math.Ceiling(pixel / ScreenDpi() * 25.4);
        }

        public static double MillimetreConvertPixel(double millimetre)
        {
            return Math.Ceiling(millimetre * ScreenDpi() / 25.4);
        }

        private static double ScreenDpi()
        {
            try
            {
                using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    return graphics.DpiX > 0 ? graphics.DpiX : 96;
                }
            }
            catch (Exception)
            {
                return 96;
            }
        }
    }
}
