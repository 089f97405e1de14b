using System;
using System.Runtime.InteropServices;

namespace Core
{
    /// <summary>
    /// shell32's ShellExecute, which opens a file the way Explorer does.
    /// </summary>
    public static class ShellExcuteWin32
    {
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters,
                                                 string lpDirectory, ShowWindowCommands nShowCmd);
    }

    /// <summary>
    /// How ShellExecute shows the window it opens (the values of the Win32 SW_ constants).
    /// </summary>
    public enum ShowWindowCommands
    {
        SW_SHOW = 5
    }
}
