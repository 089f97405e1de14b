using System;
using System.Runtime.InteropServices;

namespace MelroRex.LaunchUtils.DllImportUtils
{
    /// <summary>Declarations of the gdi32.dll calls the program makes (Windows only).</summary>
    public static class GDI32ImportUtils
    {
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateRoundRectRgn(int x1, int y1, int x2, int y2, int cx, int cy);
    }
}
