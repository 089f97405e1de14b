using System;
using System.Windows.Input;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Interop;
using System.Runtime.InteropServices;

using MelroRex.LaunchUtils;

using DllImportUtils = MelroRex.LaunchUtils.DllImportUtils;

namespace RalmeNix.CommonUIControl.Screenshot
{
    /// <summary>
    /// 将Bitmap转换为Cursor
    /// </summary>
    public class BitmapCursor : SafeHandle
    {
        /// <summary>
        /// The handle wrapper owns the icon handle, and ReleaseHandle destroys it when the cursor
        /// releases the handle.
        /// </summary>
        public static Cursor CreateBmpCursor(Bitmap cursorBitmap)
        {
            BitmapCursor sh = new BitmapCursor(cursorBitmap);
            return CursorInteropHelper.Create(sh);
        }

        /// <summary>
        /// -1 is the invalid marker tested by IsInvalid. ownsHandle is true so ReleaseHandle runs.
        /// </summary>
        protected BitmapCursor(Bitmap cursorBitmap)
            : base(new IntPtr(-1), true)
        {
            // GetHicon creates a separate icon handle, so the bitmap can be disposed once the
            // cursor exists.
            handle = cursorBitmap.GetHicon();
        }

        /// <summary>
        /// When overridden in a derived class, executes the code required to free the handle.
        /// </summary>
        /// <returns>
        /// True if the handle is released successfully; otherwise, in the event of a catastrophic failure, false.
        /// </returns>
        protected override bool ReleaseHandle()
        {
            bool isDestroyed = DllImportUtils.User32ImportUtils.DestroyIcon(this.handle);
            // Reset to the invalid marker so the icon is not destroyed a second time.
            this.handle = new IntPtr(-1);
            return isDestroyed;
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the handle value is invalid.
        /// </summary>
        public override bool IsInvalid
        {
            get { return this.handle == new IntPtr(-1); }
        }

        /// <summary>
        /// 25x25 black crosshair whose arms leave a gap around the centre (12,12). The short stroke
        /// there marks the centre point.
        /// </summary>
        public static Cursor CreateCrossCursor()
        {
            Bitmap cursorBmp = new Bitmap(25, 25);

            Graphics gp = Graphics.FromImage(cursorBmp);
            gp.SmoothingMode = SmoothingMode.Default;
            gp.InterpolationMode = InterpolationMode.High;

            Pen pen = new Pen(Brushes.Black, 2);

            gp.DrawLine(pen, new Point(12, 0), new Point(12, 8));
            gp.DrawLine(pen, new Point(12, 17), new Point(12, 25));
            gp.DrawLine(pen, new Point(0, 12), new Point(8, 12));
            gp.DrawLine(pen, new Point(16, 12), new Point(24, 12));
            gp.DrawLine(pen, new Point(12, 12), new Point(12, 13));

            gp.Flush();
            gp.Dispose();
            pen.Dispose();

            Cursor cursor = CreateBmpCursor(cursorBmp);

            // Disposing the bitmap does not affect the cursor, which holds its own icon handle.
            cursorBmp.Dispose();

            return cursor;
        }
    }
}
