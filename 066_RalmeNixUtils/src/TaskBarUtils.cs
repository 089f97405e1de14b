using System;
using MelroRex.LaunchUtils.DllImportUtils;

namespace RalmeNix.Utils
{
    /// <summary>The Windows taskbar.</summary>
    public static class TaskBarUtils
    {
        /// <summary>Puts the taskbar above all windows, or lets full-screen windows cover it.</summary>
        public static void SetTop(bool topMost)
        {
            var taskBar = User32ImportUtils.FindWindow("Shell_TrayWnd", null);
            if (taskBar == IntPtr.Zero)
            {
                return;
            }
            const uint noMoveNoSize = 0x0001 | 0x0002;
            User32ImportUtils.SetWindowPos(taskBar, topMost ? User32ImportUtils.HWND_TOPMOST : User32ImportUtils.HWND_NOTOPMOST, 0, 0, 0, 0, noMoveNoSize);
        }
    }
}
