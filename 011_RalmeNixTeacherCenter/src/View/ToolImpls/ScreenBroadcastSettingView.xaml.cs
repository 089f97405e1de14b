/*
 * Hosts the floating screen-broadcast settings panel on a parent Canvas and binds it to a
 * ScreenBroadcastSettingViewModel. Two messenger messages drive its visibility: one re-centers and
 * shows the panel, the other collapses it, and Dispose removes both registrations. A title-bar
 * drag moves the panel inside the Canvas; the press, move and release handlers share the cached
 * offsets, the last pointer point and two flags. Each time the panel becomes visible, the view
 * model's Loaded is called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.LaunchMVVM.Utils;
using AddinService.Interface.TeachCenter;
using RalmeNix.Core;
using RalmeNix.TeacherCenter.ViewModel.ToolImpls;
using RalmeNix.UIResources.UIHelper;
using AddinService.Message;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    /// <summary>
    /// Interaction logic for ScreenBroadcastSettingView.xaml
    /// </summary>
    public partial class ScreenBroadcastSettingView : UserControl, IDisposable, IDesktopTool
    {
        /// <summary>
        /// Canvas ancestor, found on first load; drag deltas are measured in its coordinates and
        /// clamped to its Width and Height.
        /// </summary>
        private Canvas _clientArea;
        private readonly ScreenBroadcastSettingViewModel _vm;
        public ScreenBroadcastSettingView()
        {
            InitializeComponent();
            this._vm = new ScreenBroadcastSettingViewModel();
            this.DataContext = _vm;
            var msger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            //监听消息
            msger.UnRegister(TeachCenterBookMsg.MSG_SCREENBROADCASTSETTING, this);
            // Each message is unregistered for this instance before it is registered, with this as
            // the owner key that Dispose later unregisters by.
            msger.Register(TeachCenterBookMsg.MSG_SCREENBROADCASTSETTING, () =>
            {
                this.ShowAndActive(null);
            }, this);

            //监听广播结束消息
            msger.UnRegister(TeachCenterBookMsg.MSG_SCREENBROADCASTSETTING_END, this);
            // The end message goes to the parameterless Collapse, which forwards false.
            msger.Register(TeachCenterBookMsg.MSG_SCREENBROADCASTSETTING_END, this.Collapse, this);
        }

        private void ScreenBroadcastSettingView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_clientArea == null)
            {
                _clientArea = VisualTreeUtils.GetParentObject<Canvas>(this, "");
            }

            // Seeds the cached offsets from the position set in XAML or by the host.
            _canvasLeft = Canvas.GetLeft(this);
            _canvasTop = Canvas.GetTop(this);
        }

        public void Dispose()
        {
            var msger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            //监听消息
            msger.UnRegister(TeachCenterBookMsg.MSG_SCREENBROADCASTSETTING, this);
            msger.UnRegister(TeachCenterBookMsg.MSG_SCREENBROADCASTSETTING_END, this);
        }

        /// <summary>
        /// The cached offsets mirror Canvas.Left/Top; _basePoint is the pointer at the last applied
        /// step, _moved marks a real drag and _mouseDown limits moves to presses that began on the
        /// title bar.
        /// </summary>
        private double _canvasLeft;
        private double _canvasTop;
        private Point _basePoint, _movePoint;
        private bool _moved;
        private bool _mouseDown;

        /// <summary>
        /// 菜单区域鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleBar_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Re-reading the offsets at each press lets a drag start from where ShowAndActive last
            // centered the panel.
            this._canvasLeft = Canvas.GetLeft(this);
            this._canvasTop = Canvas.GetTop(this);
            this._basePoint = e.GetPosition(_clientArea);
            this._movePoint = e.GetPosition(_clientArea);
            this._mouseDown = true;
        }

        /// <summary>
        /// 菜单区域鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleBar_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Moves that report no position change are ignored before any state is touched.
            if (e.GetPosition(_clientArea) == this._movePoint)
            {
                return;
            }

            if (!this._mouseDown || e.MouseDevice.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            // Capture keeps move events coming while the pointer leaves the title bar mid-drag.
            TitleBar.CaptureMouse();

            this._movePoint = e.GetPosition(_clientArea);

            // The horizontal delta is applied and clamped to [0, Width - ActualWidth]; for
            // example, with a 1000 wide area and a 400 wide panel, left 580 moved +50 gives 630,
            // clamped to 600.
            if (_canvasLeft <= _clientArea.Width - this.ActualWidth)
            {
                //判断是否移动
                if (Math.Abs(_movePoint.X - _basePoint.X) > 0)
                {
                    _moved = true;
                }

                _canvasLeft += _movePoint.X - _basePoint.X;
                if (_canvasLeft < 0)
                {
                    _canvasLeft = 0;
                }
                if (_canvasLeft > _clientArea.Width - this.ActualWidth)
                {
                    _canvasLeft = _clientArea.Width - this.ActualWidth;
                }
                Canvas.SetLeft(this, _canvasLeft);
            }
            else
            {
                // An offset already past the right limit snaps the panel to the left edge.
                _canvasLeft = 0;
                Canvas.SetLeft(this, _canvasLeft);
            }
            // The vertical axis uses the same clamp, limited to [0, Height - ActualHeight]; a
            // negative cached top snaps to 0.
            if (_canvasTop >= 0)
            {
                //判断是否移动
                if (Math.Abs(_movePoint.Y - _basePoint.Y) > 0)
                {
                    _moved = true;
                }

                _canvasTop += _movePoint.Y - _basePoint.Y;
                if (_canvasTop < 0)
                {
                    _canvasTop = 0;
                }
                if (_canvasTop > _clientArea.Height - this.ActualHeight)
                {
                    _canvasTop = _clientArea.Height - this.ActualHeight;
                }
                Canvas.SetTop(this, _canvasTop);
            }
            else
            {
                _canvasTop = 0;
                Canvas.SetTop(this, _canvasTop);
            }

            // Resetting the base point makes each step's delta incremental rather than cumulative
            // from the press.
            _basePoint = e.GetPosition(_clientArea);
            _movePoint = e.GetPosition(_clientArea);
        }

        /// <summary>
        /// 菜单区域鼠标弹起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleBar_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Capture is taken only once movement starts, so it is released whenever the title
            // bar holds it.
            if (TitleBar.IsMouseCaptured)
            {
                TitleBar.ReleaseMouseCapture();
            }

            // Marking the release handled only after a drag stops the title bar treating the drag
            // as a click.
            e.Handled = this._moved;
            this._moved = false;
            this._mouseDown = false;
        }

        private void Collapse()
        {
            Collapse(false);
        }

        public void Collapse(bool? bVisable)
        {
            // Runs through DispatcherUtils so the messenger callback can change visibility safely.
            DispatcherUtils.Invoke(() =>
            {
                if (this.Visibility == Visibility.Collapsed)
                {
                    return;
                }
                this.Visibility = Visibility.Collapsed;
            });
        }

        public void ShowAndActive(object param)
        {
            DispatcherUtils.Invoke(() =>
                {
                    // The panel is centered on the Canvas; for example, ActualWidth 1200 and Width
                    // 500 give left 350. Vertical centering uses MinHeight, not the rendered
                    // height.
                    var canvas = VisualHelper.GetParentObject<Canvas>(this, "");

                    var canvasLeft = canvas.ActualWidth / 2 - this.Width / 2;
                    var canvasTop = canvas.ActualHeight / 2 - this.MinHeight / 2;

                    Canvas.SetLeft(this, canvasLeft);
                    Canvas.SetTop(this, canvasTop);

                    this.Visibility = Visibility.Visible;
                });
        }

        private void ScreenBroadcastSettingView_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var uc = sender as UserControl;
            if (uc == null)
            {
                return;
            }

            if (uc.Visibility != Visibility.Visible)
            {
                return;
            }

            // Runs on every transition to visible, so the view model reloads each time the panel
            // is shown.
            _vm.Loaded();
        }
    }
}
