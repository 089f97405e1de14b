/*
 * Turns a System.Drawing bitmap into a WPF Cursor. It takes an icon handle from Bitmap.GetHicon
 * and wraps it in a SafeHandle that CursorInteropHelper.Create accepts; -1 is the invalid value,
 * and the icon is destroyed through DestroyIcon on release.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows;
using System.Drawing;

namespace RalmeNix.UIResources.UIHelper
{
    internal class BitmapCursor : SafeHandle
    {
        public override bool IsInvalid
        {
            get
            {
                return this.handle == new IntPtr(-1);
            }
        }

        public static Cursor CreateBmpCursor(Bitmap cursorBitmap)
        {
            return CursorInteropHelper.Create(
                new BitmapCursor(cursorBitmap));
        }
        protected BitmapCursor(Bitmap cursorBitmap)
            : base(new IntPtr(-1), true)
        {
            this.handle = cursorBitmap.GetHicon();
        }

        protected override bool ReleaseHandle()
        {
            bool isDestroied = MelroRex.LaunchUtils.DllImportUtils.User32ImportUtils.DestroyIcon(this.handle);
            // Resetting to -1 marks the handle invalid once the icon is destroyed.
            this.handle = new IntPtr(-1);

            return isDestroied;
        }
    }
}
