/*
 * Each Show call builds a popup and a new mask window, stores both in static fields, and waits
 * until the popup closes; only the second overload's Show path returns at once. When a mask is
 * used, the popup is created without an owner. The mask's Loaded handler then makes the mask its
 * owner and opens the popup modally inside the mask's own ShowDialog. When the popup closes,
 * _win_Closed detaches its content and handlers and closes the current mask, which ends the outer
 * wait. The overloads differ mainly in how the mask is sized and placed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.UIHelper;
using RalmeNix.Utils;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// Shows one popup at a time, optionally over a semi-transparent mask window that covers the
    /// owner. The static fields hold only the latest popup and mask; a modal Show puts back the
    /// ones it replaced when it returns.
    /// </summary>
    public static class AiPopupWin
    {
        /// <summary>
        /// The popup from the innermost Show call still running. _win_Closed sets it to null, and
        /// Show puts back the previous value once its modal wait ends.
        /// </summary>
        private static AiPopWin _win;

        /// <summary>
        /// 关闭 AiPopupWin
        /// </summary>
        public static void Close()
        {
            // Only the current popup is closed. An outer popup still waiting in an enclosing Show
            // stays open.
            if (_win != null)
            {
                _win.Close();
            }
        }

        /// <summary>
        /// One callback shared by all popups. Every popup that Show creates is hooked to
        /// _win_OnBeforeClose, which calls whatever is assigned here at that moment, or nothing
        /// when it is null.
        /// </summary>
        public static Action BeforeClose
        {
            get;
            set;
        }

        private static void _win_OnBeforeClose(object sender, CancelEventArgs e)
        {
            if (BeforeClose != null)
            {
                BeforeClose();
            }
        }
        /// <summary>
        /// Starts as a plain window, so restoring the saved mask after the outermost Show leaves a
        /// window here rather than null for _win_Closed to close.
        /// </summary>
        private static Window _winMask=new Window();

        /// <summary>
        /// True when the OS major version is 6 or higher. When false, every overload skips the mask
        /// and shows the popup directly.
        /// </summary>
        private static readonly bool _IsWin7 = Environment.OSVersion.Version.Major >= 6;
        /// <summary>
        /// 弹出显示
        /// </summary>
        /// <param name="owner">父窗口</param>
        /// <param name="content">内容</param>
        /// <param name="title">标题栏</param>
        /// <param name="showMode">显示模式：非模式、模态</param>
        /// <param name="showTitleBar">是否显示标题栏</param>
        /// <param name="showBottomBar">是否显示底部栏</param>
        /// <param name="canResize">是否允许改变大小</param>
        /// <param name="canSetPosition">是否允许改变位置</param>
        /// <param name="showMiniButton">是否显示最小化按钮</param>
        /// <param name="showCloseButton">是否显示关闭按钮</param>
        /// <param name="showBack">是否显示半透遮罩背景</param>
        public static void Show(Window owner, object content, string title = "",
            ModelStatus showMode = ModelStatus.Model,
            bool showTitleBar = true, bool showBottomBar = true, bool canResize = true, bool canSetPosition = false,
            bool showMiniButton = false, bool showCloseButton = true, bool showBack = true)
        {
            var lastWin = _win;
            var lastMask = _winMask;
            // A fresh mask on every call: borderless, able to be transparent, kept out of the
            // taskbar, and filled with black at alpha 0x88 (about 53% opaque).
            _winMask = new Window
            {
                Name = "_winMask",
                AllowsTransparency = true,
                WindowState = WindowState.Normal,
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.None,
                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#88000000")),
                ShowInTaskbar = false
            };
            var contentMargin = new Thickness(0);//内容内边距
            var minSize = new Size(0, 0);//最小尺寸

            _winMask.BorderThickness = contentMargin;
            if (!showTitleBar)
            {
                contentMargin = new Thickness(0);
            }

            // The mask is used only when there is an owner to cover, the OS check passes and
            // showBack is set. Otherwise the popup is shown on its own, with owner as its owner.
            if (owner != null && _IsWin7 && showBack)
            {
                // Created without an owner. _winMask_Loaded makes the mask its owner once the mask
                // has loaded, so the popup sits above the mask.
                _win = new AiPopWin(null, content, minSize, contentMargin, title, showTitleBar, showBottomBar, canResize, canSetPosition, showMiniButton, showCloseButton);

                // A window named MainWin that is not maximized gets a mask inset 10 on every side.
                // For example, an owner at Left 100 with ActualWidth 1000 gives a mask at Left 110
                // that is 980 wide. Any other owner is covered edge to edge.
                var isRalmeNix = Equals(owner.Name, "MainWin") && owner.WindowState != WindowState.Maximized;
                _winMask.Width = owner.ActualWidth - (isRalmeNix ? 20 : 0);
                _winMask.Height = owner.ActualHeight - (isRalmeNix ? 20 : 0);

                _winMask.Owner = owner;
                // A maximized owner centres the mask. Otherwise, Manual placement makes the Left
                // and Top set below take effect.
                _winMask.WindowStartupLocation = owner.WindowState == WindowState.Maximized ? WindowStartupLocation.CenterOwner : WindowStartupLocation.Manual;

                _winMask.Left = owner.Left + (isRalmeNix ? 10 : 0);
                _winMask.Top = owner.Top + (isRalmeNix ? 10 : 0);
                // Loaded is what opens the popup. Closed clears the owner link and removes these
                // subscriptions.
                _winMask.Loaded += _winMask_Loaded;
                _winMask.Closed += _winMask_Closed;
            }
            else
            {
                _win = new AiPopWin(owner, content, minSize, contentMargin, title, showTitleBar, showBottomBar, canResize, canSetPosition, showMiniButton, showCloseButton);
            }

            // _win_Closed needs this subscription to close the mask; without it the mask would
            // stay open after the popup closes.
            _win.OnBeforeClose += _win_OnBeforeClose;
            _win.Closed += _win_Closed;

            if (owner != null && _IsWin7 && showBack)
            {
                // Blocks until _win_Closed closes this mask. The popup itself is opened modally
                // from inside, by _winMask_Loaded.
                _winMask.ShowDialog();
            }
            else
            {
                _win.ShowDialog();
            }
            // A popup shown from inside another has closed; the outer one becomes current again so
            // its close still closes its own mask.
            _win = lastWin;
            _winMask = lastMask;
        }

        static void _winMask_Closed(object sender, EventArgs e)
        {
            var win = sender as Window;
            if (win == null)
            {
                return;
            }
            // An owner other than the application's main window is cleared from the closed mask;
            // the main window stays as owner.
            if (win.Owner != Application.Current.MainWindow)
            {
                win.Owner = null;
            }
            win.Loaded -= _winMask_Loaded;
            win.Closed -= _winMask_Closed;
        }
        static void _winMask_Loaded(object sender, RoutedEventArgs e)
        {
            // Reads the static _win, which the same Show call set just before opening the mask. If
            // it has already been cleared, nothing is shown.
            if (_win == null)
            {
                return;
            }
            _win.Owner = _winMask;
            // This call blocks inside the mask's Loaded event until the popup closes, so the
            // mask's ShowDialog returns only after that.
            _win.ShowDialog();
        }


        /// <summary>
        /// 弹出显示
        /// </summary>
        /// <param name="owner">父窗口</param>
        /// <param name="content">内容</param>
        /// <param name="contentMargin">内容边距</param>
        /// <param name="title">标题栏</param>
        /// <param name="showMode">显示模式：非模式、模态</param>
        /// <param name="showTitleBar">是否显示标题栏</param>
        /// <param name="showBottomBar">是否显示底部栏</param>
        /// <param name="canResize">是否允许改变大小</param>
        /// <param name="canSetPosition">是否允许改变位置</param>
        public static void Show(Window owner, object content, Thickness contentMargin,
            string title = "", ModelStatus showMode = ModelStatus.Model,
            bool showTitleBar = true, bool showBottomBar = true, bool canResize = true, bool canSetPosition = false)
        {
            // Saved so the modal path can put them back. The non-modal path leaves the new popup
            // and mask as the current ones.
            var lastWin = _win;
            var lastMask = _winMask;
            _winMask = new Window
            {
                Name = "_winMask",
                AllowsTransparency = true,
                WindowState = WindowState.Normal,
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.None,
                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#88000000")),
                ShowInTaskbar = false
            };

            var minSize = new Size(0, 0);//最小尺寸
            // Unlike the first overload there is no showBack switch: any owner on a passing OS
            // gets a mask.
            if (owner != null && _IsWin7)
            {
                _win = new AiPopWin(null, content, minSize, contentMargin, title, showTitleBar, showBottomBar, canResize, canSetPosition);


                // A maximized owner is covered by its own width and the height of
                // ScreenUtils.ScreenWorkPlace. Otherwise the size comes from UIHelper.MainWinSize,
                // less 20 in each direction for a window named MainWin. Either way, the mask is
                // centred on the owner.
                if (owner.WindowState == WindowState.Maximized)
                {
                    _winMask.Width = owner.ActualWidth;
                    _winMask.Height = ScreenUtils.ScreenWorkPlace.Height;
                }
                else
                {
                    var isRalmeNix = Equals(owner.Name, "MainWin");
                    _winMask.Width = UIHelper.UIHelper.MainWinSize.Width - (isRalmeNix ? 20 : 0);
                    _winMask.Height = UIHelper.UIHelper.MainWinSize.Height - (isRalmeNix ? 20 : 0);
                }

                _winMask.Owner = owner;
                _winMask.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                _winMask.Loaded += _winMask_Loaded; ;
                _winMask.Closed += _winMask_Closed;
            }
            else
            {
                _win = new AiPopWin(owner, content, minSize, contentMargin, title, showTitleBar, showBottomBar, canResize, canSetPosition);
            }

            _win.OnBeforeClose += _win_OnBeforeClose;
            _win.Closed += _win_Closed;
            // When modeless, or on an older OS, the popup opens with Show and the method returns
            // at once without restoring the saved fields, so Close and _win_Closed act on this
            // popup.
            if (showMode == ModelStatus.Modeless || !_IsWin7)
            {
                _win.Show();
            }
            else
            {
                // Modal: waits in the mask until the popup closes, then restores the saved pair.
                _winMask.ShowDialog();
                _win = lastWin;
                _winMask = lastMask;
            }
        }

        /// <summary>
        /// 弹出显示
        /// </summary>
        /// <param name="owner">父窗口</param>
        /// <param name="content">内容</param>
        /// <param name="minSize">演示最小尺寸</param>
        /// <param name="contentMargin">内容边距</param>
        /// <param name="title">标题栏</param>
        /// <param name="showMode">显示模式：非模式、模态</param>
        /// <param name="showTitleBar">是否显示标题栏</param>
        /// <param name="showBottomBar">是否显示底部栏</param>
        /// <param name="canResize">是否允许改变大小</param>
        /// <param name="canSetPosition">是否允许改变位置</param>
        public static void Show(Window owner, object content, Size minSize, Thickness contentMargin,
            string title = "", ModelStatus showMode = ModelStatus.Model,
            bool showTitleBar = true, bool showBottomBar = true, bool canResize = true, bool canSetPosition = false)
        {
            var lastWin = _win;
            var lastMask = _winMask;
            _winMask = new Window
            {
                Name = "_winMask",
                AllowsTransparency = true,
                WindowState = WindowState.Normal,
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.None,
                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#88000000")),
                ShowInTaskbar = false
            };

            // Sizes the mask the same way as the overload above, and passes the caller's minSize
            // to the popup.
            if (owner != null && _IsWin7)
            {
                _win = new AiPopWin(null, content, minSize, contentMargin, title, showTitleBar, showBottomBar, canResize, canSetPosition);
                if (owner.WindowState == WindowState.Maximized)
                {
                    _winMask.Width = owner.ActualWidth;
                    _winMask.Height = ScreenUtils.ScreenWorkPlace.Height;
                }
                else
                {
                    var isRalmeNix = Equals(owner.Name, "MainWin");
                    _winMask.Width = UIHelper.UIHelper.MainWinSize.Width - (isRalmeNix ? 20 : 0);
                    _winMask.Height = UIHelper.UIHelper.MainWinSize.Height - (isRalmeNix ? 20 : 0);
                }

                _winMask.Owner = owner;
                _winMask.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                _winMask.Loaded += _winMask_Loaded;
                _winMask.Closed += _winMask_Closed;
            }
            else
            {
                _win = new AiPopWin(owner, content, minSize, contentMargin, title, showTitleBar, showBottomBar, canResize, canSetPosition);
            }

            _win.OnBeforeClose += _win_OnBeforeClose;
            _win.Closed += _win_Closed;
            // Both branches block. Without an owner, or on an older OS, the popup itself is modal;
            // otherwise the mask is.
            if (owner == null || !_IsWin7)
            {
                _win.ShowDialog();
            }
            else
            {
                _winMask.ShowDialog();
            }
            _win = lastWin;
            _winMask = lastMask;
        }

        /// <summary>
        /// Acts on the static _win rather than on sender, so it tears down whichever popup is
        /// current when any hooked popup closes.
        /// </summary>
        static void _win_Closed(object sender, EventArgs e)
        {
            if (_win != null)
            {
                // Clears the content so the element passed to Show is no longer held by the closed
                // popup.
                _win.Content = null;
                _win.OnBeforeClose -= _win_OnBeforeClose;
                _win.Closed -= _win_Closed;
                _win = null;
                // Closing the mask ends the wait in Show's _winMask.ShowDialog and runs
                // _winMask_Closed.
                _winMask.Close();
            }
        }
    }
}
