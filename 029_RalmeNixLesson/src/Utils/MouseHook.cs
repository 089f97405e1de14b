/*
 * Installs and removes one system-wide low-level mouse hook so the application still sees left or
 * right button releases outside its windows, such as the end of a drag. SetGlobalMouse installs
 * the hook and announces a drag start, HookCallback resets the cursor and broadcasts an app
 * mouse-up on each release, and FreeGlobalMouse removes the hook. Both public methods run under
 * one lock and share _hookId and _proc, where a zero _hookId means no hook is installed.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using AddinService.Message;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;

namespace RalmeNix.Lesson.Utils
{
    public static class MouseHook
    {
        /// <summary>
        /// Both public methods check this handle for zero before installing or removing the hook.
        /// </summary>
        private static nint _hookId = IntPtr.Zero;
        private static readonly object _olock = new object();

        /// <summary>
        /// Set on every request, even when the hook already exists or fails to install.
        /// </summary>
        public static bool isGlobalMouse { get;  set; }

        /// <summary>
        ///     此钩子用于处理鼠标的反复离开处理
        /// </summary>
        /// <returns></returns>
        private static nint SetHook()
        {
            using (var curProcess = Process.GetCurrentProcess())
            using (var curModule = curProcess.MainModule)
            {
                //注意：SetWindowsHookEx的第一个参数，钩子的种类
                //类型14代表当系统中有鼠标消息时系统调用该hook子程hookProc进行处理
                //更多调用类型参考：http://msdn.microsoft.com/zh-cn/library/ms644990(v=vs.85).aspx
                _proc = HookCallback;
                // The hook is tied to the module handle of this process's main module.
                var hmod = Kernel32ImportUtils.GetModuleHandle(curModule.ModuleName);
                return User32ImportUtils.SetWindowsHookEx(User32ImportUtils.WH_MOUSE_LL, _proc, hmod, 0);
            }
        }

        private static nint HookCallback(int nCode, IntPtr wParam, nint lParam)
        {
            // A negative code is not handled here; it is only passed on to the next hook.
            if (nCode >= 0)
            {
                //514代表鼠标左键抬起，517代表鼠标右键抬起
                if ((int) wParam == User32ImportUtils.WM_LBUTTONUP ||
                    (int) wParam == User32ImportUtils.WM_RBUTTONUP)
                {
                    Log.Write(Log.LogType.Error, "全局钩子msg.", "", "");
                    var cusor = User32ImportUtils.LoadCursor(IntPtr.Zero, User32ImportUtils.CursorType.IDC_ARROW);
                    User32ImportUtils.SetCursor(cusor);

                    // Broadcasts through the messenger service so other parts can end a drag
                    // without knowing about the hook.
                    var msgservice = CoreFactory.GetInstance().GetMessangerService();
                    msgservice.GetMessanger().NotifyColleagues(SystemMsg.MSG_APPMOUSEUP);
                }
            }

            // Always passes the event on so other hooks and applications still receive it.
            return User32ImportUtils.CallNextHookEx(_hookId, nCode, wParam, lParam);
        }


        /// <summary>
        ///     此方法用于设置（窗口外发生拖动处理）
        /// </summary>
        public static void SetGlobalMouse()
        {
            // Low-level hook callbacks arrive on the thread that installed the hook, and that
            // thread must pump messages.
            DispatcherUtils.Invoke(new Action(() =>
            {
                lock (_olock)
                {
                    isGlobalMouse = true;
                    // A repeat call while hooked only refreshes the flag and installs no second
                    // hook.
                    if (IntPtr.Zero != _hookId) return;
                    _hookId = SetHook();
                    if (IntPtr.Zero == _hookId)
                    {
                        Log.Write(Log.LogType.Error, "全局钩子设置失败", "错误码：" + Marshal.GetLastWin32Error(), "");
                        var cusor = User32ImportUtils.LoadCursor(IntPtr.Zero, User32ImportUtils.CursorType.IDC_ARROW);
                        User32ImportUtils.SetCursor(cusor);
                        _hookId = IntPtr.Zero;
                        _proc = null;
                    }

                    Log.Write(Log.LogType.Error, "全局钩子设置.", "", "");
                    var msgservice = CoreFactory.GetInstance().GetMessangerService();
                    msgservice.GetMessanger().NotifyColleagues(SystemMsg.MSG_APPDragStart);
                }
            }));
        }

        /// <summary>
        ///     释放全局的鼠标
        /// </summary>
        public static void FreeGlobalMouse()
        {
            
            DispatcherUtils.Invoke(new Action(() =>
            {
                lock (_olock)
                {
                    isGlobalMouse = false;
                    if (_hookId == IntPtr.Zero) return;

                    // A failed unhook is only logged, and the state is still reset below, so a
                    // later SetGlobalMouse installs a fresh hook.
                    if (!User32ImportUtils.UnhookWindowsHookEx(_hookId))
                    {
                        Log.Write(Log.LogType.Error, "全局钩子释放失败", "错误码：" + Marshal.GetLastWin32Error(), "");
                    }
                    var cusor = User32ImportUtils.LoadCursor(IntPtr.Zero, User32ImportUtils.CursorType.IDC_ARROW);
                    User32ImportUtils.SetCursor(cusor);
                    _hookId = IntPtr.Zero;
                    _proc = null;
                    Log.Write(Log.LogType.Error, "全局钩子释放.", "", "");
                }
            }));
        }

        /// <summary>
        /// The static field keeps the callback delegate reachable while native code may call it.
        /// </summary>
        private static User32ImportUtils.LowLevelMouseProc _proc;
    }
}
