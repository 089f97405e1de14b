using System;
using System.Drawing;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using AddinService.Interface.TeachCenter;
using Microsoft.Win32;
using RalmeNix.TeacherCenter.View;
using Screen = System.Windows.Forms.Screen;

namespace RalmeNix.TeacherCenter.Helper
{
    /// <summary>
    /// The teaching toolbar's sizes (big and small mode), the pens and cursors of the desktop ink
    /// window, and the screen helpers its tools share.
    /// </summary>
    public static class TeachToolbarHelper
    {
        /// <summary>Duration of the tools' show and hide animations.</summary>
        public const int AnimateMillisecond = 300;

        public const double BigModeButtonWidth = 64;
        public const double BigModeButtonHeight = 64;
        public const double SmallModeButtonWidth = 40;
        public const double SmallModeButtonHeight = 40;

        /// <summary>Buttons in the main column: big buttons leave room for fewer.</summary>
        public const int BigModeToolCount = 8;
        public const int SmallModeToolCount = 12;
        /// <summary>Buttons in the first overflow column in big mode.</summary>
        public const int BigModeMoreCount = 8;

        /// <summary>The pen's drawing attributes, one object shared and changed in place.</summary>
        public static readonly DrawingAttributes PenDrawAttr = new DrawingAttributes
        {
            Color = System.Windows.Media.Colors.Red, Width = 2.5, Height = 2.5, FitToCurve = true
        };

        /// <summary>The highlighter's drawing attributes, shared like the pen's.</summary>
        public static readonly DrawingAttributes LightPenDrawAttr = new DrawingAttributes
        {
            Color = System.Windows.Media.Colors.Yellow, Width = 15, Height = 15, IsHighlighter = true, FitToCurve = true
        };

        public static Cursor PaintCursor
        {
            get { return Cursors.Pen; }
        }

        public static Cursor LightCursor
        {
            get { return Cursors.Pen; }
        }

        public static Cursor MagnifyCursor
        {
            get { return Cursors.Cross; }
        }

        /// <summary>The primary screen's width in pixels, times the factor.</summary>
        public static double Width(double factor)
        {
            return Screen.PrimaryScreen.Bounds.Width * factor;
        }

        /// <summary>The primary screen's height in pixels, times the factor.</summary>
        public static double Height(double factor)
        {
            return Screen.PrimaryScreen.Bounds.Height * factor;
        }

        /// <summary>
        /// Minimizes the program's own other windows, so the lesson window or the desk is seen
        /// again: the lesson window and the float tools (desktop ink window, calculator) stay.
        /// </summary>
        public static void HideLocalWindows()
        {
            if (Application.Current == null)
            {
                return;
            }
            foreach (Window window in Application.Current.Windows)
            {
                if (window is MainWindow || window is IFloatWindow || !window.IsVisible)
                {
                    continue;
                }
                window.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>Whether the system is an embedded edition of Windows.</summary>
        public static bool IsEmbeddedWindows()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            {
                var productName = key == null ? null : key.GetValue("ProductName") as string;
                return productName != null && productName.IndexOf("Embedded", StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        /// <summary>
        /// The primary screen with its layered windows (copied with CAPTUREBLT); null when the
        /// screen can't be read.
        /// </summary>
        public static Bitmap CaptureLayerWindow()
        {
            try
            {
                var bounds = Screen.PrimaryScreen.Bounds;
                var bitmap = new Bitmap(bounds.Width, bounds.Height);
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen(bounds.Left, bounds.Top, 0, 0, bounds.Size,
                        CopyPixelOperation.SourceCopy | CopyPixelOperation.CaptureBlt);
                }
                return bitmap;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
