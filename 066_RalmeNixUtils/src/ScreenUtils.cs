using System;
using System.Drawing;
using System.Windows.Forms;

namespace RalmeNix.Utils
{
    /// <summary>
    /// The primary screen. Resolution and work area are in device pixels; dividing by
    /// <see cref="SysDpiSize"/> gives WPF units, as <see cref="ScreenWorkPlace"/> is given.
    /// </summary>
    public static class ScreenUtils
    {
        /// <summary>The display scale: the screen's DPI over 96 (1.25 at 120 DPI); 1 when it can't be read.</summary>
        public static double SysDpiSize
        {
            get
            {
                try
                {
                    using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                    {
                        return graphics.DpiX > 0 ? graphics.DpiX / 96.0 : 1.0;
                    }
                }
                catch (Exception)
                {
                    return 1.0;
                }
            }
        }

        /// <summary>The primary screen's size in pixels.</summary>
        public static System.Windows.Size ScreenResolution
        {
            get
            {
                var bounds = Screen.PrimaryScreen.Bounds;
                return new System.Windows.Size(bounds.Width, bounds.Height);
            }
        }

        /// <summary>The primary screen without the taskbar, in pixels.</summary>
        public static System.Windows.Rect PrimaryWorkArea
        {
            get
            {
                var area = Screen.PrimaryScreen.WorkingArea;
                return new System.Windows.Rect(area.Left, area.Top, area.Width, area.Height);
            }
        }

        /// <summary>The primary screen without the taskbar, in WPF units.</summary>
        public static System.Windows.Size ScreenWorkPlace
        {
            get
            {
                var area = Screen.PrimaryScreen.WorkingArea;
                var scale = SysDpiSize;
                return new System.Windows.Size(area.Width / scale, area.Height / scale);
            }
        }

        /// <summary>Keeps the mouse pointer inside the primary screen until <see cref="ReleaseClipCursor"/>.</summary>
        public static void ClipCursor()
        {
            Cursor.Clip = Screen.PrimaryScreen.Bounds;
        }

        public static void ReleaseClipCursor()
        {
            Cursor.Clip = Rectangle.Empty;
        }
    }
}
