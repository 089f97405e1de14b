/*
 * Hosts resource content in a window that treats its owner as a parent: while shown it disables
 * the owner, and on close it enables the owner again and brings it to the front. An optional mask
 * window can be laid over the owner, either semi-transparent black or nearly invisible for audio
 * windows, and activating the mask activates this window again. Escape and Alt+F4 go to the close
 * logic of the first prepare title bar found in the visual tree, and dragging this window can drag
 * the owner along. The closed handler removes the mask and the subscriptions made in the
 * constructor.
 */
using RalmeNix.CustomControls.ResourceTitleBarBase;
using MelroRex.LaunchUtils;
using RalmeNix.ResourcePlayer.View.Panels;
using RalmeNix.ResourcePlayer.ViewModel.Title;
using RalmeNix.UIResources.Controls;
using RalmeNix.Utils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using MelroRex.LaunchUtils.DllImportUtils;
using AddinService.Enum.Resource;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Interop;
using System.Windows.Controls;

namespace RalmeNix.ResourcePlayer.View
{
    /// <summary>
    /// 该类不能存储业务逻辑除了基本的窗体行为，因为使用该窗体的窗体可能没有resource层，所以要保证该窗体的独立性
    /// ResouceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ResouceWindow : AiNeedActivePopWinBase
    {
        /// <summary>
        /// Only created when AddMask runs; every use outside AddMask checks it for null first,
        /// except ResetMask.
        /// </summary>
        private Window _winMask;

        /// <summary>
        /// Set from the constructor's hightLight flag. It creates a mask at construction and
        /// selects the nearly invisible mask colour.
        /// </summary>
        private bool _isAudioWindow = false;

        /// <summary>
        /// Set by SetCanDrag(false); when true, moving this window no longer moves the owner.
        /// </summary>
        private bool _isAudioResourceWindow = false;

        //记录当前AlT键是否按下
        private bool AltDown;

        public Window ParentWindow
        {
            get
            {
                return Owner;
            }
            set
            {
                // Assigning a new owner goes through SetActiveWindow, which disables that owner
                // and, if a mask exists, fits it to the new owner.
                Owner = value;
                SetActiveWindow();
            }
        }

        public WindowState OldWindowState
        {
            get;
            set;
        }

        public ResouceWindow(Window owner, bool allowsTransparency, bool hightLight = false)
        {
            InitializeComponent();
            MaxHeight = ScreenUtils.ScreenWorkPlace.Height;
            Owner = owner;
            // Transparency is turned on only when desktop composition is enabled, so the argument
            // has no effect on systems without it.
            AllowsTransparency = allowsTransparency && DwmNativeMethods.DwmIsCompositionEnabledWrap();
            Topmost = false;
            PreviewKeyDown += Window_PreviewKeyDown;
            PreviewKeyUp+=Window_PreviewKeyUp;
            Closed += ResouceWindow_Closed;
            // SystemEvents is static and keeps a reference to this handler, so the handler is
            // removed in the closed handler to let the window be collected.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            _isAudioWindow = hightLight;
            if (_isAudioWindow)
            {
                // Owner is already set at this point, so AddMask can size the mask to the owner
                // straight away.
                AddMask();
            }
        }

        private void ResouceWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            ResoucePanelForPrepareView prepareView = Content as ResoucePanelForPrepareView;
            if (prepareView==null)
            {
                return;
            }

            // Only an audio resource whose reserve value renders as AudioFloatWin is centred on
            // the owner and left without the drag link; all other prepare content gets the drag
            // link below.
            if (prepareView.ResourceInfo!=null && prepareView.ResourceInfo.AddInfo!=null && prepareView.ResourceInfo.TypeInfo!=null 
                && prepareView.ResourceInfo.TypeInfo.TypeFile==FormatType.Audio && prepareView.ResourceInfo.AddInfo.Reserve!=null 
                && prepareView.ResourceInfo.AddInfo.Reserve.ToString() == "AudioFloatWin")
            {
                var owner = ParentWindow;
                // For a maximised owner the offset is measured from the origin, and its Left and
                // Top are ignored. For example, owner width 1000 and window width 400 give Left
                // 300, while a normal owner at Left 100 gives 400.
                if (owner.WindowState == WindowState.Maximized)
                {
                    Left = (owner.ActualWidth - ActualWidth) / 2;
                    Top = (owner.ActualHeight - ActualHeight) / 2;
                }
                else
                {
                    Left = owner.Left + (owner.ActualWidth - ActualWidth) / 2;
                    Top = owner.Top + (owner.ActualHeight - ActualHeight) / 2;
                }
                return;
            }
            // From now on each location change copies this window's position to the owner, as done
            // in Drag_MouseMove.
            LocationChanged += Drag_MouseMove;
        }
        #region WPF对话框获取按键说明
        /// <summary>
        /// 窗口KeyDown事件。仅适用于WPF对话框
        /// 本方法能够捕获有关业务流程的按键消息，如：Esc, ALT + F4
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Alt+F4 arrives as SystemKey F4, so the Alt state is kept between key down and key up
            // to recognise the combination.
            if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
            {
                AltDown = true;
                return;
            }
            if ((e.SystemKey == Key.F4 && AltDown) || e.Key == Key.Escape)
            {
                //窗口关闭按键
                List<TitleBarForPrepareControlBase> listTitle = VisualTreeUtils.GetChildObjects<TitleBarForPrepareControlBase>(this);
                if (!listTitle.Any())
                {
                    return;
                }
                TitleBarForPrepareControlBase titleBarControl = listTitle.FirstOrDefault();//获取指定类型的子控件
                if (titleBarControl != null)
                {
                    ResourceTitleForPrepareViewModel viewModel = titleBarControl.DataContext as ResourceTitleForPrepareViewModel;
                    if (viewModel != null)
                    {
                        // When the view model's OnClose returns false, the key is marked handled
                        // so it travels no further, including into the window's own Alt+F4 close.
                        if (!viewModel.OnClose(this))
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 窗口KeyUp事件。仅适用于WPF对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            //ALT键释放 
            if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
            {
                AltDown = false;
            }
        }
        #endregion WPF对话框按键说明

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiLogoutCloseWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Escape)
            {
                return;
            }
            var title = VisualTreeUtils.GetChildObjects<TitleBarForPrepareControlBase>(this);
            if (!title.Any())
            {
                return;
            }
            // Escape here runs the title bar's close command directly, without the OnClose check
            // used in Window_PreviewKeyDown.
            title.FirstOrDefault().CloseCommand.Execute(null);
        }

        public void ChangeState()
        {
            List<TitleBarForPrepareControlBase> listTitle = VisualTreeUtils.GetChildObjects<TitleBarForPrepareControlBase>(this);
            if (!listTitle.Any())
            {
                return;
            }
            TitleBarForPrepareControlBase titleBarControl = listTitle.FirstOrDefault();//获取指定类型的子控件
            if (titleBarControl != null)
            {
                ResourceTitleForPrepareViewModel viewModel = titleBarControl.DataContext as ResourceTitleForPrepareViewModel;
                if (viewModel != null)
                {
                    // Pushes this window's current WindowState into the first title bar's view
                    // model; nothing happens when no prepare title bar is present.
                    viewModel.WindowState = WindowState;
                }
            }
        }

        private void ResouceWindow_Closed(object sender, EventArgs e)
        {
            if (Owner!=null)
            {
                // Undoes the owner disabling done by ShowMyDialog, SetForegroundWindow and
                // SetActiveWindow, then toggles Topmost to bring the owner to the front without
                // leaving it topmost.
                Owner.IsEnabled = true;
                Owner.Topmost = true;
                Owner.Topmost = false;
                if (!IsVisible)
                {
                    Owner = null;
                }
            }

            if (_winMask != null)
            {
                // The mask is closed along with this window and its Activated handler is detached,
                // so it cannot activate a closed window.
                _winMask.Close();
                _winMask.Activated -= _winMask_Activated;
                _winMask = null;
            }
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
            Closed -= ResouceWindow_Closed;
            PreviewKeyDown -= Window_PreviewKeyDown;
            PreviewKeyUp -= Window_PreviewKeyUp;
        }

        private void _winMask_Activated(object sender, EventArgs e)
        {
            Activate();
        }

        private void Drag_MouseMove(object sender, EventArgs e)
        {
            if (!_isAudioResourceWindow && ParentWindow != null)
            {
                var owner = ParentWindow;
                // The owner is moved to this window's exact Left and Top, not shifted by an
                // offset.
                owner.Left = Left;
                owner.Top = Top;
            }
        }

        /// <summary>
        /// 系统分辨率变更监听
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            //分辨率有变更时需要重置窗体尺寸
            double dpiSize = ScreenUtils.SysDpiSize;
            Size workSize = ScreenUtils.ScreenWorkPlace;
            //重置窗体大小
            Width = workSize.Width - MathUtils.Round(20d / dpiSize);
            Height = workSize.Height - MathUtils.Round(20d / dpiSize);
        }

        public void ShowMyDialog()
        {
            if (Owner != null)
            {
                Owner.IsEnabled = false;
            }
            this.Closed += ResouceWindow_Closed;
            Show();
        }

        public void SetZIndexTop()
        {
            User32ImportUtils.SetForegroundWindow(new WindowInteropHelper(this).Handle);
            // Turning Topmost on and then off raises the window above the others without leaving
            // it pinned on top.
            Topmost = true;
            Topmost = false;
        }

        public void SetForegroundWindow()
        {
            User32ImportUtils.SetForegroundWindow(new WindowInteropHelper(this).Handle);
            Topmost = true;
            Topmost = false;
            // Unlike SetZIndexTop, this also enables the window and disables the owner, the way
            // ShowMyDialog does.
            IsEnabled = true;
            if (Owner != null)
            {
                Owner.IsEnabled = false;
            }
        }

        public void SetCanDrag(bool canDrag)
        {
            _isAudioResourceWindow = !canDrag;
        }

        public void ResetMask()
        {
            // Fits the mask exactly over the owner's bounds and sets the owner as the mask's own
            // owner, so the mask stays above it.
            _winMask.Width = Owner.ActualWidth;
            _winMask.Height = Owner.ActualHeight;
            _winMask.Top = Owner.Top;
            _winMask.Left = Owner.Left;
            _winMask.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _winMask.Owner = Owner;
        }

        public void AddMask()
        {
            _winMask = new Window();

            _winMask.Name = "_winMask";
            _winMask.AllowsTransparency = true;
            _winMask.WindowState = WindowState.Normal;
            _winMask.ResizeMode = ResizeMode.NoResize;
            _winMask.WindowStyle = WindowStyle.None;
            if (!_isAudioWindow)
            {
                // #88000000 is a half-opaque black that dims the owner. The audio mask uses alpha
                // 01 instead, which looks invisible but still receives mouse input in a
                // transparent window.
                _winMask.Background = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#88000000")));
            }
            else
            {
                _winMask.Background = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#01000000")));
            }
            _winMask.ShowInTaskbar = false;
            //改变资源播放器位置或大小
            if (Owner != null)
            {
                ResetMask();
            }

            _winMask.Topmost = false;
            // Activating the mask, for example by clicking it, passes activation back to this
            // window.
            _winMask.Activated += _winMask_Activated;
            _winMask.Show();
        }

        private void SetActiveWindow()
        {
            IsEnabled = true;
            if (Owner != null)
            {
                Owner.IsEnabled = false;
            }
            if (_winMask!=null)
            {
                ResetMask();
            }
        }
    }
}
