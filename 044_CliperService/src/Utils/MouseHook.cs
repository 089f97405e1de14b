using System;
using System.Diagnostics;
using System.Windows.Forms;
using MelroRex.LaunchUtils.DllImportUtils;

namespace CliperService.Utils
{
    /// <summary>
    /// Process-wide low-level mouse hook; at most one hook is installed at a time.
    /// </summary>
    public static class MouseHook
    {

        public static IntPtr GetHookId()
        {
            return _hookId;
        }

        public static bool IsGlobalMouse { get; set; }
        /// <summary>
        /// The delegate is kept in a static field so the garbage collector cannot collect it while
        /// native code still calls it.
        /// </summary>
        static User32ImportUtils.LowLevelMouseProc _proc;



        static IntPtr _hookId = IntPtr.Zero;
        private static readonly object Olock = new object();

        static IntPtr SetHook(User32ImportUtils.LowLevelMouseProc callback)
        {
            using (Process curProcess = Process.GetCurrentProcess())
            using (ProcessModule curModule = curProcess.MainModule)
            {
                // With no callback given, the default handler resets the cursor to an arrow on
                // button release.
                _proc = callback ?? HookCallback;
                var moduleHandle = Kernel32ImportUtils.GetModuleHandle(curModule.ModuleName);
                // Thread id 0 installs the low-level hook for the whole desktop.
                return User32ImportUtils.SetWindowsHookEx(User32ImportUtils.WH_MOUSE_LL, _proc, moduleHandle, 0u);
            }
        }

        private static IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                if (User32ImportUtils.WM_LBUTTONUP == (int)wParam || User32ImportUtils.WM_RBUTTONUP == (int)wParam)
                {
                    User32ImportUtils.SetCursor(User32ImportUtils.LoadCursor(IntPtr.Zero,
                        User32ImportUtils.CursorType.IDC_ARROW));
                }
            }
            // The event is always passed on to the next hook so other programs still receive mouse
            // input.
            return User32ImportUtils.CallNextHookEx(_hookId, nCode, (IntPtr)wParam, (IntPtr)lParam);
        }

        public static void SetGlobalMouse(User32ImportUtils.LowLevelMouseProc callback)
        {
            lock (Olock)
            {
                IsGlobalMouse = true;
                // A second call leaves the installed hook and its callback unchanged.
                if (IntPtr.Zero != _hookId)
                {
                    return;
                }
                _hookId = SetHook(callback);
                // When installation fails, the state is cleared so a later call can try again.
                if (IntPtr.Zero == _hookId)
                {
                    User32ImportUtils.SetCursor(User32ImportUtils.LoadCursor(IntPtr.Zero,
                        User32ImportUtils.CursorType.IDC_ARROW));
                    _hookId = IntPtr.Zero;
                    _proc = null;
                }
            }
        }

        public static void FreeGlobalMouse()
        {
            lock (Olock)
            {
                IsGlobalMouse = false;
                if (IntPtr.Zero == _hookId)
                {
                    return;
                }
                // After unhooking, the cursor is reset and the state cleared, so SetGlobalMouse
                // can install again.
                User32ImportUtils.UnhookWindowsHookEx(_hookId);
                User32ImportUtils.SetCursor(User32ImportUtils.LoadCursor(IntPtr.Zero,
                    User32ImportUtils.CursorType.IDC_ARROW));
                _hookId = IntPtr.Zero;
                _proc = null;
            }
        }



    }
}
