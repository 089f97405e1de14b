using System;

namespace MelroRex.LaunchUtils
{
    /// <summary>Flags of SetWindowPos (<see cref="DllImportUtils.User32ImportUtils.SetWindowPos(IntPtr, int, int, int, int, int, SetWindowPosFlags)"/>).</summary>
    [Flags]
    public enum SetWindowPosFlags : uint
    {
        SWP_NOSIZE = 0x0001,
        SWP_NOMOVE = 0x0002,
    }

    /// <summary>Where SetWindowPos puts a window in the z-order.</summary>
    public enum SetWindowZOrderFlags
    {
        HWND_TOPMOST = -1,
    }
}
