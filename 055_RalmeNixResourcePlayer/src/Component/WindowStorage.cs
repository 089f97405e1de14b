/*
 * Keeps the open resource player windows as a stack, newest on top, holding each window only
 * through a WeakReference with a string key built from its resource. Every method that touches a
 * window checks that the reference target is still a live ResouceWindow. Top brings a window back
 * to the top by moving the entries above it aside and relinking their ParentWindow chain. The hide
 * and show methods act on the whole stack. HideAllCollapsed saves each window's state so that
 * AllWinVisible can restore it later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.ResourcePlayer.View;
using RalmeNix.ResourcePlayer.View.Panels;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourcePlayer.Component
{
    /// <summary>
    /// 资源播放窗口信息
    /// </summary>
    public class ResourceWindowInfo
    {
        /// <summary>
        /// 资源Key值
        /// </summary>
        public string Key;

        /// <summary>
        /// 资源播放窗口
        /// </summary>
        public WeakReference Window;
    }

    /// <summary>
    /// 资源信息的Key的生成类
    /// </summary>
    static class ResourceInfoUnionKey
    {
        #region Public Methods

        /// <summary>
        /// 组合资源类型信息得到资源信息的Key值
        /// </summary>
        /// <param name="resourceInfo">资源信息</param>
        /// <returns>资源Key值</returns>
        public static string GetKey(ResourceInfo resourceInfo)
        {
            // The key is the ToString text of hot type, format, show type and Id joined with no
            // separator, so equal values always yield equal keys.
            if (resourceInfo != null && resourceInfo.TypeInfo != null)
                return resourceInfo.TypeInfo.TypeHot.ToString() + resourceInfo.TypeInfo.TypeFile + resourceInfo.ShowType + resourceInfo.Id;
            // Without type info a new GUID is returned. Such an entry gets a key no later lookup
            // can match, so Top cannot find it.
            return System.Guid.NewGuid().ToString();
        }

        #endregion Public Methods
    }

    /// <summary>
    /// 窗口存储器
    /// </summary>
    public class WindowStorage
    {
        #region Private Fields

        /// <summary>
        /// 资源播放窗口信息
        /// </summary>
        private readonly Stack<ResourceWindowInfo> _storage = new Stack<ResourceWindowInfo>();

        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// 向栈中压入一个资源窗口
        /// </summary>
        /// <param name="resourceInfo">资源信息对象</param>
        /// <param name="window">资源播放窗口</param>
        public void Push(ResourceInfo resourceInfo, ResouceWindow window)
        {
            var key = ResourceInfoUnionKey.GetKey(resourceInfo);
            // Holding the window weakly lets a closed window be collected even while its entry
            // stays on the stack.
            var resourceWindowInfo = new ResourceWindowInfo
                {
                    Key = key,
                    Window = new WeakReference(window)
                };
            _storage.Push(resourceWindowInfo);
        }

        /// <summary>
        /// 从栈中弹出一个资源播放窗口
        /// </summary>
        /// <returns>资源播放窗口信息</returns>
        public ResourceWindowInfo Pop()
        {
            // An empty stack gives null instead of the InvalidOperationException Stack.Pop would
            // throw.
            if (_storage.Count < 1)
            {
                return null;
            }

            return _storage.Pop();
        }

        /// <summary>
        /// 从栈中移除指定的资源播放窗口，其余窗口保持原有顺序
        /// </summary>
        /// <param name="window">资源播放窗口</param>
        public void Remove(ResouceWindow window)
        {
            // Stack enumeration runs top to bottom, so the result is reversed before pushing to
            // restore the order. For example, with C, B, A from the top, removing B enumerates C,
            // A, reverses to A, C, and pushes both, leaving C on top again.
            var rest = _storage.Where(storage => !ReferenceEquals(storage.Window.Target, window)).Reverse().ToList();
            _storage.Clear();
            rest.ForEach(_storage.Push);
        }

        /// <summary>
        /// 预览最顶层的资源窗口的内容
        /// </summary>
        /// <returns>最顶层的资源窗口的内容</returns>
        public ResourceWindowInfo Peek()
        {
            if (_storage.Count < 1)
            {
                return null;
            }

            return _storage.Peek();
        }

        /// <summary>
        /// 将指定的资源窗口放到栈顶
        /// </summary>
        /// <param name="resourceInfo">资源信息对象</param>
        /// <returns>资源窗口对象信息</returns>
        public ResourceWindowInfo Top(ResourceInfo resourceInfo)
        {
            // Null means no entry matches the resource's key and the stack is left untouched.
            var recoveryStack = GetRecoveryStack(resourceInfo);
            //如果栈为空则直接返回
            if (recoveryStack == null)
            {
                return null;
            }
            // The matching entry is on top of the recovery stack, with the entries that were above
            // it underneath in reverse order.
            var topWindowInfo = recoveryStack.Pop();
            // Puts the entries that were above the target back on the main stack, in their old
            // order and with their parent links refreshed. For example, D, C, B, A from the top
            // with target B leaves D, C, A on the main stack before B is pushed back.
            ResetRecoveryStack(ref recoveryStack, topWindowInfo);
            var nextWindowInfo = Peek();
            // When the target was the only window, its parent is not changed and it is not brought
            // to the foreground.
            if (nextWindowInfo != null && nextWindowInfo.Window != null)
            {
                var topWindow = topWindowInfo.Window.Target as ResouceWindow;
                if (topWindow != null)
                {
                    var oldWindow = nextWindowInfo.Window.Target as ResouceWindow;
                    // The window that was on top becomes the target's parent before the target is
                    // activated.
                    topWindow.ParentWindow = oldWindow;
                    topWindow.SetForegroundWindow();
                }
            }

            // The target goes back on top, so a later Peek returns it.
            _storage.Push(topWindowInfo);

            return topWindowInfo;
        }

        /// <summary>
        /// 隐藏当前所有的窗口
        /// </summary>
        public void HideAllWin()
        {
            if (_storage.Count < 1)
            {
                return;
            }

            // Entries whose window has been collected are skipped.
            foreach (var storage in _storage)
            {
                var window = storage.Window.Target as ResouceWindow;
                if (window != null)
                    window.Hide();
            }
        }

        /// <summary>
        /// 将除了顶层之外所有的内容都隐藏
        /// </summary>
        public void HideCantRefWin()
        {
            if (_storage.Count < 1)
            {
                return;
            }
            // Stops when the stack is empty or the top window has been collected.
            ResouceWindow win = (_storage.Peek().Window.Target as ResouceWindow);
            if (win == null)
                return;
            bool first = true;
            // Walks the Owner chain of the top window rather than the stack. It stops at the
            // application's main window or at an owner that is not a ResouceWindow.
            for (ResouceWindow currWin = win; currWin != null && !Equals(currWin, System.Windows.Application.Current.MainWindow); currWin = currWin.Owner as ResouceWindow)
            {
                if (first)
                {
                    first = false;
                    // The top window itself is always hidden.
                    currWin.Hide();
                }
                else
                {
                    // The first owner whose panel reports CanUseRef is switched to reference mode
                    // and raised, and the walk stops there. Owners passed before it are hidden.
                    var ctn = currWin.Content as ResoucePanelForPrepareView;
                    if (ctn != null && ctn.CanUseRef())
                    {
                        ctn.SetThisToRef();
                        currWin.SetZIndexTop();
                        break;
                    }
                    else
                    {
                        currWin.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// 显示当前所有的窗口
        /// </summary>
        public void ShowAllWin()
        {
            if (_storage.Count < 1)
            {
                return;
            }

            foreach (var storage in _storage)
            {
                var window = storage.Window.Target as ResouceWindow;
                if (window != null)
                    window.Show();
            }
        }

        /// <summary>
        /// 获取顶部窗体的位置
        /// </summary>
        /// <param name="left">顶部窗体的距离左部屏幕的距离</param>
        /// <param name="top">顶部窗体的距离头部屏幕的距离</param>
        public bool GetTopWindowPosition(out double left, out double top)
        {
            left = 0;
            top = 0;

            if (_storage.Count < 1)
            {
                return false;
            }

            // Returns false with both outputs at zero when the top window has been collected.
            var window = _storage.Peek().Window.Target as ResouceWindow;
            if (window == null)
            {
                return false;
            }
            left = window.Left;
            top = window.Top;

            return true;
        }

        /// <summary>
        /// 将中间隐藏的端口都显示出来
        /// </summary>
        public void AllWinVisible()
        {
            if (_storage.Count < 1)
            {
                return;
            }

            // If the top entry's window has been collected, nothing is repositioned or shown, even
            // when windows below it are still alive.
            if (!(_storage.Peek().Window.Target is ResouceWindow))
            {
                return;
            }

            //设置位置
            var mainWindow = Application.Current.MainWindow;
            // Every live window is moved to the main window's top-left corner.
            if (mainWindow != null)
            {
                var top = mainWindow.Top;
                var left = mainWindow.Left;
                foreach (var resourceWindowInfo in _storage)
                {
                    var window = resourceWindowInfo.Window.Target as ResouceWindow;
                    if (window != null)
                    {
                        // Manual start location is needed for the Left and Top values to take
                        // effect.
                        window.WindowStartupLocation = WindowStartupLocation.Manual;
                        window.Left = left;
                        window.Top = top;
                    }
                }
            }
            
            foreach (var resourceWindowInfo in _storage)
            {
                var window = resourceWindowInfo.Window.Target as ResouceWindow;
                if (window != null)
                {
                    try
                    {
                        // Any exception for one window is swallowed so that the remaining windows
                        // are still made visible.
                        window.Visibility = Visibility.Visible;
                        var resourceWindow = window;
                        // The saved state is restored later through the dispatcher, after the
                        // window has become visible. The value comes from HideAllCollapsed, so the
                        // two are meant to be called as a pair.
                        DispatcherUtils.BeginInvoke(() => resourceWindow.WindowState = resourceWindow.OldWindowState);

                    }
                    catch
                    {
                    }
                }
            }
            // Other components are notified after every window has been handled, though the
            // dispatched state restores may not have run yet.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ResourcePlayerMsg.MSG_ALLWINDOWVISIABLE);
        }

        /// <summary>
        /// 隐藏所有的端口
        /// </summary>
        public void HideAllCollapsed()
        {
            if (_storage.Count < 1)
            {
                return;
            }

            foreach (var resourceWindowInfo in _storage)
            {
                var window = resourceWindowInfo.Window.Target as ResouceWindow;
                if (window != null)
                {
                    window.Visibility = Visibility.Collapsed;
                    // Saves the current state for AllWinVisible to restore when the windows are
                    // shown again.
                    window.OldWindowState = window.WindowState;
                }
            }
        }


        /// <summary>
        /// 获取栈中窗口的数量
        /// </summary>
        /// <returns>栈中窗口的数量</returns>
        public int GetWinCount()
        {
            // The count includes entries whose windows have already been collected.
            return _storage.Count;
        }

        #endregion Public Methods
        #region Private Methods

        /// <summary>
        /// 获取将资源窗口顶置的所需的栈
        /// </summary>
        /// <param name="resourceInfo">资源信息对象</param>
        /// <returns>将资源窗口顶置的所需的栈</returns>
        private Stack<ResourceWindowInfo> GetRecoveryStack(ResourceInfo resourceInfo)
        {
            var key = ResourceInfoUnionKey.GetKey(resourceInfo);
            // Checking first means the pop loop below always stops at a match. With duplicate
            // keys, the match nearest the top is the one used.
            if (!_storage.Any(storage => storage.Key == key))
            {
                return null;
            }
            var recoveryStack = new Stack<ResourceWindowInfo>();
            ResourceWindowInfo windowInfo;
            // Pops from the main stack into the recovery stack, which reverses their order, until
            // the entry with the matching key has been moved.
            do
            {
                windowInfo = Pop();
                recoveryStack.Push(windowInfo);
            } while (windowInfo.Key != key && _storage.Count > 0);

            return recoveryStack;
        }

        /// <summary>
        /// 重新设置恢复栈中包含的信息
        /// </summary>
        /// <param name="recoveryStack">恢复栈</param>
        /// <param name="topWindowInfo">原栈顶的资源信息对象</param>
        private void ResetRecoveryStack(ref Stack<ResourceWindowInfo> recoveryStack,
                                        ResourceWindowInfo topWindowInfo)
        {
            // Parent for the first entry moved back: the window now on top of the main stack, or
            // the target's own parent when the stack is empty.
            Window previousWindow = null;
            //需要获取当前栈的顶部，进而得到恢复栈底部的下个窗口
            var newTopWindowInfo = Peek();
            if (newTopWindowInfo == null)
            {
                if (topWindowInfo.Window != null)
                {
                    var nextWindow = topWindowInfo.Window.Target as ResouceWindow;
                    if (nextWindow != null)
                        previousWindow = nextWindow.ParentWindow;
                }
            }
            else
            {
                if (newTopWindowInfo.Window != null)
                    previousWindow = newTopWindowInfo.Window.Target as ResouceWindow;
            }

            // Entries come off the recovery stack in their original bottom-to-top order. Each is
            // parented to the previous one, so the ParentWindow chain follows the stack.
            while (recoveryStack.Count > 0)
            {
                //获取栈底的资源窗口
                var windowInfo = recoveryStack.Pop();
                //获取栈底的资源窗口对象
                var window = windowInfo.Window.Target as ResouceWindow;
                if (window != null)
                {
                    //修改原有的栈底资源播放窗口的父窗口
                    window.ParentWindow = previousWindow;
                }

                _storage.Push(windowInfo);
                // A collected window leaves null here, so the next entry is given no parent.
                previousWindow = window;
            }
        }

        #endregion Private Methods
    }
}
