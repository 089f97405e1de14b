/*
 * Installs and removes a Windows low-level mouse hook that turns left or right button releases
 * anywhere on the system into an application message. SetGlobalMouse and FreeGlobalMouse pass
 * their work to DispatcherUtils.Invoke under one shared lock, and share static state: the hook
 * handle, the callback delegate and the isGlobalMouse flag. SetHook registers HookCallback, which
 * resets the cursor to the arrow, notifies colleagues with MSG_APPMOUSEUP and forwards every event
 * down the hook chain. SetGlobalMouse also announces MSG_APPDragStart, and a later FreeGlobalMouse
 * removes the hook.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using AddinService.Message;
using RalmeNix.Core;
using MelroRex.LaunchUtils;
using DllImportUtils = MelroRex.LaunchUtils.DllImportUtils;

namespace RalmeNix.ResourcePlayer.Component
{
    /// <summary>
    /// 鼠标钩子,截取系统全局鼠标消息
    /// </summary>
    public static class MouseHook
    {
        /// <summary>
        /// Nonzero only while a hook is installed; Set returns early when it is nonzero and Free
        /// returns early when it is zero, so repeated calls do nothing extra.
        /// </summary>
        private static IntPtr _hookId = IntPtr.Zero; //钩子Id
        private static readonly object _olock = new object(); //静态锁
        /// <summary>
        /// Set or cleared before the handle is checked, so it records the last request rather than
        /// whether a hook is actually active; it stays true even when installation fails.
        /// </summary>
        public static bool isGlobalMouse { get; set; } //标记当前鼠标是否为全局鼠标

        /// <summary>
        /// Keeps the callback delegate referenced in a static field so it is not collected while
        /// native code may still call it; it is cleared only after an unhook or a failed install.
        /// </summary>
        private static DllImportUtils.User32ImportUtils.LowLevelMouseProc _proc;

        /// <summary>
        /// 设置鼠标钩子
        /// </summary>
        /// <returns></returns>
        private static IntPtr SetHook()
        {
            // The main module's name gives the module handle passed to SetWindowsHookEx, and a
            // thread id of 0 makes the low-level hook cover every thread.
            using (Process curProcess = Process.GetCurrentProcess())
            using (ProcessModule curModule = curProcess.MainModule)
            {
                _proc = HookCallback;
                var moduleHandle = DllImportUtils.Kernel32ImportUtils.GetModuleHandle(curModule.ModuleName);
                return
                    DllImportUtils.User32ImportUtils.SetWindowsHookEx(
                        DllImportUtils.User32ImportUtils.WH_MOUSE_LL, _proc, moduleHandle, 0);
            }
        }

        /// <summary>
        /// 获取全局鼠标事件
        /// </summary>
        /// <param name="nCode"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        private static IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // A negative nCode means the event must be passed on without processing, so only
            // non-negative codes are examined.
            if (nCode >= 0)
            {
                // Only left or right button-up messages are handled; moves, presses and wheel
                // events go straight to CallNextHookEx.
                if (DllImportUtils.User32ImportUtils.WM.LBUTTONUP == (int) wParam ||
                    DllImportUtils.User32ImportUtils.WM.RBUTTONUP == (int) wParam)
                {
                    Log.Write(Log.LogType.Info, "全局钩子msg.");
                    DllImportUtils.User32ImportUtils.SetCursor(
                        DllImportUtils.User32ImportUtils.LoadCursor(IntPtr.Zero,
                                                                    DllImportUtils.User32ImportUtils.CursorType
                                                                        .IDC_ARROW));

                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
					SystemMsg.MSG_APPMOUSEUP);
                }
            }
            // Every event, whether handled or not, is forwarded to the next hook, so clicks are
            // never swallowed here.
            return DllImportUtils.User32ImportUtils.CallNextHookEx(_hookId, nCode, wParam, lParam);
        }

        /// <summary>
        /// 设置全局鼠标
        /// </summary>
        public static void SetGlobalMouse()
        {
            DispatcherUtils.Invoke(() =>
            {
                lock (_olock)
                {
                    isGlobalMouse = true;
                    // An existing hook is kept, so a second call only sets the flag again and
                    // skips the drag-start notification.
                    if (IntPtr.Zero != _hookId)
                    {
                        return;
                    }
                    _hookId = SetHook();
                    // On failure the error code is logged and the state is reset, but execution
                    // goes on, so the success log line and MSG_APPDragStart are still sent.
                    if (IntPtr.Zero == _hookId)
                    {
                        Log.Write(Log.LogType.Info, "全局钩子设置失败", "错误码：" + Marshal.GetLastWin32Error());
                        DllImportUtils.User32ImportUtils.SetCursor(
                            DllImportUtils.User32ImportUtils.LoadCursor(IntPtr.Zero,
                                                                        DllImportUtils.User32ImportUtils.CursorType
                                                                            .IDC_ARROW));

                        _hookId = IntPtr.Zero;
                        _proc = null;
                    }
                    Log.Write(Log.LogType.Info, "全局钩子设置.");
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
					SystemMsg.MSG_APPDragStart);
                }
            });
        }

        /// <summary>
        /// 释放全局鼠标
        /// </summary>
        public static void FreeGlobalMouse()
        {
            DispatcherUtils.Invoke(() =>
            {
                lock (_olock)
                {
                    isGlobalMouse = false;
                    if (IntPtr.Zero == _hookId)
                    {
                        return;
                    }
                    // A failed unhook is only logged; the handle and delegate are still cleared
                    // below, so a later SetGlobalMouse installs a fresh hook.
                    if (!DllImportUtils.User32ImportUtils.UnhookWindowsHookEx(_hookId))
                    {
                        Log.Write(Log.LogType.Info, "全局钩子释放失败", "错误码：" + Marshal.GetLastWin32Error());
                    }
                    DllImportUtils.User32ImportUtils.SetCursor(
                        DllImportUtils.User32ImportUtils.LoadCursor(IntPtr.Zero,
                                                                    DllImportUtils.User32ImportUtils.CursorType
                                                                        .IDC_ARROW));

                    _hookId = IntPtr.Zero;
                    _proc = null;
                    Log.Write(Log.LogType.Info, "全局钩子释放.");
                }
            });
        }
    }
}
