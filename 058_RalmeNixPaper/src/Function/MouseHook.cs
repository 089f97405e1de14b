/*
 * Installs and removes a system-wide low-level mouse hook so the app learns when a left or right
 * button is released anywhere on screen. SetGlobalMouse installs the hook through SetHook and
 * announces MSG_APPDragStart. While the hook is installed, HookCallback resets the cursor to the
 * arrow and announces MSG_APPMOUSEUP on each button-up. FreeGlobalMouse removes the hook. Both
 * public methods run their body through DispatcherUtils.Invoke under the same lock and share
 * _hookId and _proc.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

using MelroRex.LaunchUtils;
using RalmeNix.Core;
using AddinService.Message;
using MelroRex.LaunchUtils.DllImportUtils;
using static MelroRex.LaunchUtils.DllImportUtils.User32ImportUtils;

namespace RalmeNix.Paper.Function
{
    public static class MouseHook
    {
        /// <summary>
        /// Holds the delegate handed to native code. Keeping it in a static field keeps it
        /// reachable, so the garbage collector cannot collect it while the hook is installed.
        /// </summary>
        static LowLevelMouseProc _proc;
        /// <summary>
        /// Zero means no hook is installed. SetGlobalMouse and FreeGlobalMouse test it to skip a
        /// repeated install or release.
        /// </summary>
        private static IntPtr _hookId = IntPtr.Zero;
        private static readonly object _olock = new object();
        /// <summary>
        /// 是否全局鼠标
        /// </summary>
        public static bool isGlobalMouse { get; set; }
        private static IntPtr SetHook()
        {
            using (Process curProcess = Process.GetCurrentProcess())
            using (ProcessModule curModule = curProcess.MainModule)
            {
                _proc = new User32ImportUtils.LowLevelMouseProc(HookCallback);
                IntPtr pIntPtr = Kernel32ImportUtils.GetModuleHandle(curModule.ModuleName);
                // WH_MOUSE_LL with thread id 0 hooks mouse input for every thread on the desktop.
                // The module handle comes from the current process's main module, and a zero
                // result means installation failed.
                return User32ImportUtils.SetWindowsHookEx((int)(HookType.WH_MOUSE_LL), _proc,
                    pIntPtr, 0);
            }
        }
        private static IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // A negative nCode means the message must be passed on unprocessed, so only
            // non-negative codes are inspected.
            if (nCode >= 0)
            {
                if (WM.WM_LBUTTONUP == (int)wParam || WM.WM_RBUTTONUP == (int)wParam)
                {
                    Log.Write(Log.LogType.Info, "全局钩子msg.");
                    User32ImportUtils.SetCursor(User32ImportUtils.LoadCursor(IntPtr.Zero, (int)CursorType.IDC_ARROW));
                    CoreFactory.GetInstance().
                         GetMessangerService().
                         GetMessanger().
                         NotifyColleagues(SystemMsg.MSG_APPMOUSEUP);
                }
            }           
            // The message is always forwarded, so other hooks and the target window still receive
            // the click.
            return User32ImportUtils.CallNextHookEx(_hookId, nCode, wParam, lParam);
        }

        public static void SetGlobalMouse()
        {
            DispatcherUtils.Invoke(() =>
            {
                lock (_olock)
                {
                    isGlobalMouse = true;
                    // A repeated call leaves the existing hook in place and only sets the flag.
                    if (IntPtr.Zero != _hookId)
                        return;
                    _hookId = SetHook();
                    if (IntPtr.Zero == _hookId)
                    {
                        Log.Write(Log.LogType.Info, "全局钩子设置失败", "错误码：" + Marshal.GetLastWin32Error());
                        User32ImportUtils.SetCursor(User32ImportUtils.LoadCursor(IntPtr.Zero, (int)CursorType.IDC_ARROW));
                        _hookId = IntPtr.Zero;
                        _proc = null;
                    }
                    Log.Write(Log.LogType.Info, "全局钩子设置.");
                    CoreFactory.GetInstance().
                        GetMessangerService().
                        GetMessanger().
                        NotifyColleagues(SystemMsg.MSG_APPDragStart);
                }
            });
        }

        public static void FreeGlobalMouse()
        {
            DispatcherUtils.Invoke(() =>
            {
                lock (_olock)
                {
                    isGlobalMouse = false;
                    if (IntPtr.Zero == _hookId)
                        return;     
                    // A failed unhook is logged, but the cursor, handle and delegate are still
                    // reset below.
                    if (!User32ImportUtils.UnhookWindowsHookEx(_hookId))
                        Log.Write(Log.LogType.Info, "全局钩子释放失败", "错误码：" + Marshal.GetLastWin32Error());
                    User32ImportUtils.SetCursor(User32ImportUtils.LoadCursor(IntPtr.Zero, (int)CursorType.IDC_ARROW));
                    _hookId = IntPtr.Zero;
                    _proc = null;
                    Log.Write(Log.LogType.Info, "全局钩子释放.");          
                }
            });
        }

    }
}
