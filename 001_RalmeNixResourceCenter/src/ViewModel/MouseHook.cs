/*
 * Watches mouse-button releases anywhere on the desktop while a drag is in progress, using a
 * Windows low-level mouse hook. SetGlobalMouse installs the hook on the dispatcher thread and
 * broadcasts a drag-start message. HookCallback handles a left or right button-up by restoring the
 * arrow cursor and broadcasting an app-wide mouse-up message. FreeGlobalMouse removes the hook.
 * The hook handle, the callback delegate and isGlobalMouse are shared state, changed only under
 * _olock.
 */
using RalmeNix.Core;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using MelroRex.LaunchUtils.DllImportUtils;
using MelroRex.LaunchUtils;
using AddinService.Message;
namespace RalmeNix.ResourceCenter.ViewModel
{
    public static class MouseHook
    {
        #region 字段与属性
        private static IntPtr _hookId = IntPtr.Zero;
        
        public static bool isGlobalMouse { get; set; }
        private static readonly object _olock = new object();
        #endregion
        #region 方法
        #region 鼠标钩子
        /// <summary>
        /// Holds the callback delegate in a static field so the garbage collector does not reclaim
        /// it while native code still calls it through the hook.
        /// </summary>
        static User32ImportUtils.LowLevelMouseProc _proc;
        private static IntPtr SetHook()
        {
            using (Process curProcess = Process.GetCurrentProcess())
            using (ProcessModule curModule = curProcess.MainModule)
            {
                _proc = HookCallback;
                    // The main module's handle is passed as the hook's module, and thread id 0
                    // makes the hook global rather than bound to one thread.
                    IntPtr ptr = Kernel32ImportUtils.GetModuleHandle(curModule.ModuleName);
                    return User32ImportUtils.SetWindowsHookEx((int)User32ImportUtils.HookType.WH_MOUSE_LL, _proc, ptr, 0);
            }
        }

        private static IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // A negative code must be passed on unprocessed, as Windows requires for hook
            // procedures.
            if (nCode >= 0)
            {
                // 514: WM_LBUTTONUP, 517: WM_RBUTTONUP
                if (User32ImportUtils.WM_LBUTTONUP == (int)wParam || User32ImportUtils.WM_RBUTTONUP == (int)wParam)
                {
                    Log.Write(Log.LogType.Info, "全局钩子msg.");
                    //恢复指针样式
                    User32ImportUtils.SetCursor(User32ImportUtils.LoadCursor(IntPtr.Zero, User32ImportUtils.CursorType.IDC_ARROW));

                    //广播全局鼠标横切消息
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                        .NotifyColleagues(SystemMsg.MSG_APPMOUSEUP);
                }
            }

            // Every event is forwarded, including button-ups, so other hooks and the target window
            // still receive it.
            return User32ImportUtils.CallNextHookEx(_hookId, nCode, wParam, lParam);
        }

        /// <summary>
        /// 设置全局鼠标拖动监控
        /// </summary>
        public static void SetGlobalMouse()
        {
            DispatcherUtils.Invoke(new Action(() =>
            {
                // Invoking on the dispatcher and locking serializes install and removal, so there
                // is never a second hook or a half-reset state.
                lock (_olock)
                {
                    isGlobalMouse = true;
                    // If a hook already exists, the method returns here without installing another
                    // or broadcasting drag-start again.
                    if (IntPtr.Zero != _hookId)
                    {
                        return;
                    }

                    _hookId = SetHook();
                    if (IntPtr.Zero == _hookId)
                    {
                        Log.Write(Log.LogType.Info, "全局钩子设置失败", string.Format("错误码：{0}", Marshal.GetLastWin32Error()));

                        //恢复指针样式
                        User32ImportUtils.SetCursor(User32ImportUtils.LoadCursor(IntPtr.Zero, User32ImportUtils.CursorType.IDC_ARROW));
                        _hookId = IntPtr.Zero;
                        _proc = null;
                    }
                    Log.Write(Log.LogType.Info, "全局钩子设置.");
                    //广播全局鼠标横切消息
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                            .NotifyColleagues(SystemMsg.MSG_APPDragStart);
                }
            }));
        }

        /// <summary>
        /// 释放全局鼠标拖动监控
        /// </summary>
        public static void FreeGlobalMouse()
        {
            DispatcherUtils.Invoke(new Action(() =>
            {
                lock (_olock)
                {
                    isGlobalMouse = false;
                    // Calling this with no hook installed only clears the flag.
                    if (IntPtr.Zero == _hookId)
                    {
                        return;
                    }
                    if (!User32ImportUtils.UnhookWindowsHookEx(_hookId))
                    {
                        Log.Write(Log.LogType.Info, "全局钩子释放失败", string.Format("错误码：{0}", Marshal.GetLastWin32Error()));
                    }
                    //恢复指针样式
                    User32ImportUtils.SetCursor(User32ImportUtils.LoadCursor(IntPtr.Zero, User32ImportUtils.CursorType.IDC_ARROW));
                    // The handle and delegate are reset even when unhooking failed, so the next
                    // SetGlobalMouse installs a fresh hook.
                    _hookId = IntPtr.Zero;
                    _proc = null;
                    Log.Write(Log.LogType.Info, "全局钩子释放.");
                }
            }));
        }
        #endregion
        #endregion

    }
}
