/*
 * Plays a resource for a prepared lesson in its own window, using one of three inputs fixed by the
 * constructor: a meta type, a user control or a resource object. For meta types and user controls,
 * Show and ShowAsDialog build the window at once through GetResourceWindow. For an object, they
 * first look in the shared WindowStorage for an open window. If none is found, they run a resource
 * flow service; its progress events feed the loading window and its completion event builds the
 * resource window. PreHandlerParentWindow runs before the lazy loading window is first read,
 * because that window takes its owner from _parentWindow. Every built window is pushed into the
 * static WindowStorage and removed again when its panel closes.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AddinService.EventArgs.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceCenter;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourceCenter;
using AddinService.Interface.ResourceFlow.Service;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Component.Load;
using AddinService.Interface.ResourcePlayer.Service;
using AddinService.Message;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.ResourcePlayer.Component;
using RalmeNix.ResourcePlayer.View;
using RalmeNix.ResourcePlayer.View.Load;
using RalmeNix.ResourcePlayer.View.Panels;
using RalmeNix.ResourcePlayer.ViewModel.Load;
using RalmeNix.UIResources.Controls;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using WindowStartupLocation = System.Windows.WindowStartupLocation;
using AddinService.Model.Resource;
using AddinService.Model.ResourcePlayer;

namespace RalmeNix.ResourcePlayer.Services
{
    /// <summary>
    /// 预备课使用的资源播放处理类
    /// </summary>
    class ResourcePlayerPrepareService : AddinService.Interface.ResourcePlayer.Service.IResourcePlayerService
    {
        /// <summary>
        /// Set only by the user control constructor and handed to every ResoucePanelForPrepareView
        /// this instance builds.
        /// </summary>
        private readonly UserControl _userControl;
        /// <summary>
        /// Built by the meta type and user control constructors; for an object, the completion
        /// handler replaces it with the prepared resource.
        /// </summary>
        private ResourceInfo _resourceInfo;
        /// <summary>
        /// _reserve, _showType, _uageEnvironment and _resource are set only by the object
        /// constructor. The flow receives them, and on success the environment, the show type and a
        /// non-null reserve are copied onto the prepared resource.
        /// </summary>
        private readonly object _reserve;
        private readonly ResourceShowType _showType;
        private readonly ResourceEnvironment _uageEnvironment;
        /// <summary>
        /// Stored by Show and ShowAsDialog for object resources and applied only on completion,
        /// since RunAsync is not given the joint.
        /// </summary>
        private ResourceJoint _joint;
        private readonly object _resource;
        /// <summary>
        /// The parent after PreHandlerParentWindow has swapped a resource center for its own
        /// parent; it owns the loading window and drives the resource window's size and position.
        /// </summary>
        private Window _parentWindow;
        /// <summary>
        /// Fixed by the constructor; it picks the branch in Show, ShowAsDialog and
        /// GetResourceWindow.
        /// </summary>
        private readonly PlayerType _playerType;
        private ResourceLevel _level;
        /// <summary>
        /// True once Show has run; the completion handler then opens the resource window with Show
        /// instead of ShowMyDialog.
        /// </summary>
        private bool _notDialog;
        /// <summary>
        /// Written only by ShowAsDialog; on a new instance Show leaves it false.
        /// </summary>
        private bool _isFullScreen;
        /// <summary>
        /// Used only for the user control case, where it replaces the WinFormHelper result in
        /// GetResourceWindow.
        /// </summary>
        private readonly bool _hasWinformHost;
        private readonly ResourceCenterJoint _resourceCenterJoint;
        /// <summary>
        /// The resource window last built by this instance; cleared again by resourcePanel_Close.
        /// </summary>
        private ResouceWindow _resouceWindow;
        private IResourceLoadView _resourceLoadView;
        private bool _isloadWindowClosed;
        /// <summary>
        /// Subtracted from the parent's size when the parent is maximized; both are zero, so the
        /// window matches the parent's actual size.
        /// </summary>
        private const double HorizontalOffset = 0;
        private const double VerticalOffset = 0;
        private ResourceFlowEnum _resourceFlowEnum;
        /// <summary>
        /// Kept only by the dialog path so CloseResourceLoading can unsubscribe and cancel; Show
        /// uses its own local service instead.
        /// </summary>
        private IResourceFlowService _resourceFlowService;
        private IResourceLoadViewModel _resourceLoadingViewModel;
        /// <summary>
        /// One-shot, 1500 ms timer, created only by the object constructor; after a failed flow it
        /// closes the loading window so the error text stays visible for that long.
        /// </summary>
        private readonly Timer _timer;

        /// <summary>
        /// Static, so every instance shares it: CheckResourceWindow finds windows opened by other
        /// instances, and GetWinCount counts them all.
        /// </summary>
        internal static readonly WindowStorage WindowStorage = new WindowStorage();

        /// <summary>
        /// Built on first read. Owner is taken from _parentWindow at that moment, and transparency
        /// is allowed only when desktop composition is enabled.
        /// </summary>
        public AiLogoutCloseWindow ResourceLoadWindow
        {
            get
            {
                if (_resourceLoadWindow == null)
                {
                    _resourceLoadView = new ResourceLoadForPrepareView();
                    _resourceLoadView.SetViewModel(ResourceLoadingViewModel);
                    _resourceLoadWindow = new AiLogoutCloseWindow
                    {
                        Name = "ResourceLoadWindow",
                        Content = _resourceLoadView.GetUIObject(),
                        WindowStyle = WindowStyle.None,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Width = 572,
                        Height = 201,
                        Owner = _parentWindow,
                        ShowTitleBar = false,
                        CanResize = false,
                        AllowsTransparency = DwmNativeMethods.DwmIsCompositionEnabledWrap()
                    };
                }
                return _resourceLoadWindow;
            }
        }

        private AiLogoutCloseWindow _resourceLoadWindow;

        /// <summary>
        /// Created on first use and shared by the loading view and the progress and failure
        /// handlers.
        /// </summary>
        public IResourceLoadViewModel ResourceLoadingViewModel
        {
            get { return _resourceLoadingViewModel ?? (_resourceLoadingViewModel = new ResourceLoadViewModel()); }
        }

        /// <summary>
        /// 资源播放需要资源购买的校验
        /// </summary>
        /// <param name="resourceMetaType"></param>
        /// <param name="reserve"></param>
        public ResourcePlayerPrepareService(ResourceMetaType resourceMetaType, object reserve = null)
        {
            // Meta type case: the resource info comes straight from the meta type's format, hot
            // type, environment and show type, with no flow.
            _resourceInfo = new ResourceInfo
            {
                TypeInfo = new ResourceTypeInfo
                {
                    TypeFile = resourceMetaType.TypeFormat,
                    TypeHot = resourceMetaType.TypeHot
                },
                UsageEnvironment = resourceMetaType.UageEnvironment,
                ShowType = resourceMetaType.ShowType,
                AddInfo = new ResourceAddInfo
                {
                     Reserve = reserve
                }
            };
            _playerType = PlayerType.MetaType;
        }

        /// <summary>
        /// 资源播放需要资源购买的校验
        /// </summary>
        /// <param name="userControl"></param>
        /// <param name="title"></param>
        /// <param name="reserve"></param>
        /// <param name="hasWinformHost"></param>
        /// <param name="resourceCenterJoint"></param>
        public ResourcePlayerPrepareService(UserControl userControl, string title, object reserve = null,
            bool hasWinformHost = false, ResourceCenterJoint resourceCenterJoint = ResourceCenterJoint.None)
        {
            // User control case: only the title and reserve are known, and the control is shown as
            // it is.
            _userControl = userControl;
            _resourceInfo = new ResourceInfo
            {
                AddInfo = new ResourceAddInfo
                {
                     Reserve = reserve
                },
                Title = title
            };
            _playerType = PlayerType.UserControl;
            _hasWinformHost = hasWinformHost;
            _resourceCenterJoint = resourceCenterJoint;
        }

        /// <summary>
        /// 资源播放需要资源购买的校验
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="uageEnvironment"></param>
        /// <param name="resourceShowType"></param>
        /// <param name="reserve"></param>
        /// <param name="resourceFlowEnum"></param>
        public ResourcePlayerPrepareService(object resource, ResourceEnvironment uageEnvironment,
            ResourceShowType resourceShowType = ResourceShowType.VCP, object reserve = null,
            ResourceFlowEnum resourceFlowEnum = ResourceFlowEnum.All)
        {
            // Object case: nothing is resolved yet, so the flow must run first; the timer is
            // needed only by its failure path.
            _timer = new Timer(1500) {AutoReset = false};
            _timer.Elapsed += TimerOnElapsed;
            _uageEnvironment = uageEnvironment;
            _reserve = reserve;
            _showType = resourceShowType;
            _resource = resource;
            _playerType = PlayerType.Object;
            _resourceFlowEnum = resourceFlowEnum;
        }

        /// <summary>
        /// System.Timers raises Elapsed on a pool thread, so closing the window is queued to the
        /// dispatcher.
        /// </summary>
        private void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            DispatcherUtils.BeginInvoke(() => { ResourceLoadWindow.Close(); });
        }

        /// <summary>
        /// Dialog path: the flow starts only once the modal loading window has loaded. Handlers are
        /// attached before RunAsync so that even an immediate completion is caught.
        /// </summary>
        private void ResourceLoadWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _resourceFlowService = FlowFactory.GetResourceFlowService();
            _resourceFlowService.ResourcePrepareComplete += ServiceOnResourcePrepareComplete;
            _resourceFlowService.ResourceProgress += service_ResourceProgress;
            _resourceFlowService.RunAsync(_resource, _resourceFlowEnum, _showType, _reserve, _level);
        }

        /// <summary>
        /// 资源缓存进度显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void service_ResourceProgress(object sender, ProgressEventArgs e)
        {
            // Progress is stage-weighted: LoadingProcess adds the stage's number from EnumUtils
            // times 100 to the stage percentage, and TotalProcess is the stage count times 100.
            // For example, stage number 2 at 40% out of 4 stages gives 240 of 400. Stages not
            // listed in the switch keep the previous tip.
            DispatcherUtils.Invoke(() =>
            {
                ResourceLoadingViewModel.LoadingProcess = e.ProgressPercentage + EnumUtils.GetNumberByEnum(e.CurrentProcess) * 100;
                ResourceLoadingViewModel.TotalProcess = e.TotalProcessNum * 100u;
                switch (e.CurrentProcess)
                {
                    case ResourceCurrentProcess.Cancel:
                        ResourceLoadingViewModel.Normaltips = 
                            LanguageFactory.GetStringByKey("GlobalLanguage_Cancel");
                        break;
                    case ResourceCurrentProcess.GetResourceDetails:
                        ResourceLoadingViewModel.Normaltips = 
                            LanguageFactory.GetStringByKey("ResourcePlayer_ResourceQuerying");
                        break;
                    case ResourceCurrentProcess.DownloadResource:
                        ResourceLoadingViewModel.Normaltips =
                            LanguageFactory.GetStringByKey("ResourcePlayer_ResourceDowning");
                        break;
                    case ResourceCurrentProcess.DecryptionResource:
                        ResourceLoadingViewModel.Normaltips =
                            LanguageFactory.GetStringByKey("GlobalLanguage_ResourceDecrypting");
                        break;
                    case ResourceCurrentProcess.DecompressionResource:
                        ResourceLoadingViewModel.Normaltips =
                            LanguageFactory.GetStringByKey("ResourcePlayer_ResourceUnzipping");
                        break;
                    case ResourceCurrentProcess.RtmpConnection:
                        ResourceLoadingViewModel.Normaltips =
                            LanguageFactory.GetStringByKey("ResourcePlayer_Connecting");
                        break;
                }
            });
        }

        /// <summary>
        /// Handles the end of an object flow: failure shows the error and lets the timer close the
        /// loading window, while success completes the resource info and opens either a third-party
        /// view or a resource window.
        /// </summary>
        private void ServiceOnResourcePrepareComplete(object sender, CompletedEventArgs completedEventArgs)
        {
            // Set before anything else so that a completion raised during RunAsync, before the
            // loading window is shown, keeps Show and LoadPrepareResource from opening a window
            // that nothing would close.
            _isloadWindowClosed = true;
            // Detached so that a later Loaded of the same loading window does not start the flow
            // again.
            ResourceLoadWindow.Loaded -= ResourceLoadWindow_Loaded;
            if (!completedEventArgs.IsSuccess)
            {
                DispatcherUtils.Invoke(() => { ResourceLoadingViewModel.Normaltips = completedEventArgs.ErrorMessage; });
                _timer.Start();
                return;
            }

            // The flow returns its own resource info, so the caller's settings are stamped onto it
            // and it is kept in _resourceInfo, which the panel built in GetResourceWindow reads.
            completedEventArgs.ResourceInfo.UsageEnvironment = _uageEnvironment;
            completedEventArgs.ResourceInfo.ShowType = _showType;
            // A null reserve leaves whatever reserve the flow produced.
            if (_reserve != null)
            {
                completedEventArgs.ResourceInfo.AddInfo.Reserve = _reserve;
            }
            completedEventArgs.ResourceInfo.Joint = _joint;
            completedEventArgs.ResourceInfo.Level = _level;
            _resourceInfo = completedEventArgs.ResourceInfo;
            // A non-null type means another view plays the resource, so no resource window is
            // built and the loading window is closed first.
            var thirdType = new ThirdPartHelper().IsThirdPart(completedEventArgs.ResourceInfo);
            if (thirdType != null)
            {
                ResourceLoadWindow.Close();
                var view = new ThirdPartHelper().GetThirdPartView(thirdType);
                view.SetResourceInfo(completedEventArgs.ResourceInfo);
                return;
            }
            Type formType = null;
            // The hostable result decides whether ResouceWindow is told to keep WinForms content
            // out; GetResourceWindow passes its inverse.
            bool isWinformHostable = new WinFormHelper().IsWinFormHostable(completedEventArgs.ResourceInfo, ref formType);
            _resouceWindow = GetResourceWindow(completedEventArgs.ResourceInfo, isWinformHostable, _isFullScreen);
            completedEventArgs.ResourceInfo.Owner = _resouceWindow;
            // ShowAsDialog leaves _notDialog false, so its resources open through ShowMyDialog;
            // Show sets it to true and gets a modeless window.
            if (!_notDialog)
            {
                _resouceWindow.ShowMyDialog();
            }
            else
            {
                _resouceWindow.Show();
            }
            // Closed last, after the resource window has been shown.
            ResourceLoadWindow.Close();
        }

        /// <summary>
        /// The small audio bar has no drag support of its own, so a single left click starts
        /// DragMove; a double click is ignored.
        /// </summary>
        private void resouceWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                (sender as Window)?.DragMove();
            }
        }

        /// <summary>
        /// 资源播放控制面板关闭处理
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private bool resourcePanel_Close(object sender)
        {
            // Detaches the handler and owner so the panel no longer points at this service, then
            // closes the window and clears it. Returning true lets the close go ahead.
            var resouceView = sender as ResoucePanelForPrepareView;
            if (resouceView != null)
            {
                resouceView.CloseEvent -= resourcePanel_Close;
                resouceView.Owner = null;
            }
            if (_resouceWindow != null)
            {
                _resouceWindow.Close();
                // Only this panel's window leaves the storage, wherever it sits in the stack.
                WindowStorage.Remove(_resouceWindow);
                _resouceWindow = null;
            }
            return true;
        }

        /// <summary>
        /// 非对话框模式
        /// </summary>
        /// <param name="parentWindow"></param>
        /// <param name="joint"></param>
        /// <param name="completedEventHandler"></param>
        /// <param name="level"></param>
        public void Show(Window parentWindow, ResourceCompletedEventHandler completedEventHandler, ResourceJoint joint = ResourceJoint.All, ResourceLevel level = ResourceLevel.Free)
        {
            // Set first, so the completion handler knows to show the result without a modal
            // dialog.
            _notDialog = true;
            _level = level;
            PreHandlerParentWindow(parentWindow);
            switch (_playerType)
            {
                case PlayerType.Object:
                    // An open window for the same resource is reloaded and reused instead of
                    // opening a second one.
                    if (CheckResourceWindow())
                    {
                        return;
                    }
                    _joint = joint;
                    var service = FlowFactory.GetResourceFlowService();
                    // Multicast handlers run in subscription order, so the caller's handler runs
                    // only after this instance has built and shown the resource window.
                    service.ResourcePrepareComplete += ServiceOnResourcePrepareComplete;
                    service.ResourcePrepareComplete += completedEventHandler;
                    service.ResourceProgress += service_ResourceProgress;
                    // Show runs the flow with ResourceFlowEnum.All, whatever value the constructor
                    // stored; ShowAsDialog passes the stored value instead.
                    service.RunAsync(_resource, ResourceFlowEnum.All, _showType, _reserve, level);
                   
                    // RunAsync may already have completed synchronously. In that case the loading
                    // window must not be shown, because it would never be closed.
                    if (!_isloadWindowClosed)
                    {
                        ResourceLoadWindow.Show();
                    }
                    break;
                case PlayerType.UserControl:
                case PlayerType.MetaType:
                    // No flow is needed, so the window is built and shown at once.
                    Type formType = null;
                    bool isWinformHostable = new WinFormHelper().IsWinFormHostable(_resourceInfo, ref formType);
                    _resourceInfo.Joint = joint;
                    // This is the previous window, or null on a first call; GetResourceWindow
                    // overwrites Owner with the new window.
                    _resourceInfo.Owner = _resouceWindow;
                    _resourceInfo.Level = level;
                    _resouceWindow = GetResourceWindow(_resourceInfo, isWinformHostable, _isFullScreen);
                    _resouceWindow.Show();
                    break;
            }
        }

        /// <summary>
        /// 对话框模式
        /// </summary>
        /// <param name="parentWindow"></param>
        /// <param name="joint"></param>
        /// <param name="level"></param>
        /// <param name="isFullScreen"></param>
        public void ShowAsDialog(Window parentWindow, ResourceJoint joint = ResourceJoint.All, ResourceLevel level = ResourceLevel.Free, bool isFullScreen = true)
        {
            // Other components are told that the top window is about to change before any window
            // opens.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ResourcePlayerMsg.MSG_TOPWINCHANGING);
            _level = level;
            _isFullScreen = isFullScreen;
            PreHandlerParentWindow(parentWindow);
            switch (_playerType)
            {
                case PlayerType.Object:
                    if (CheckResourceWindow())
                    {
                        return;
                    }
                    _joint = joint;
                    // The flow starts when the loading window loads, and the view model's Close
                    // event lets the user cancel it.
                    ResourceLoadWindow.Loaded += ResourceLoadWindow_Loaded;
                    ResourceLoadingViewModel.Close += CloseResourceLoading;
                    // Blocks on the modal loading window until the completion handler or the timer
                    // closes it.
                    LoadPrepareResource();
                    break;
                case PlayerType.UserControl:
                case PlayerType.MetaType:
                    Type formType = null; 
                    bool isWinformHostable = new WinFormHelper().IsWinFormHostable(_resourceInfo, ref formType);
                    _resourceInfo.Joint = joint;
                    _resourceInfo.Owner = _resouceWindow;
                    _resourceInfo.Level = level;
                    _resouceWindow = GetResourceWindow(_resourceInfo, isWinformHostable, _isFullScreen);
                    _resouceWindow.ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// Unsubscribes before cancelling so that a completion arriving late cannot open a resource
        /// window; returning true lets the loading view close.
        /// </summary>
        private bool CloseResourceLoading(object sender)
        {
            _resourceFlowService.ResourcePrepareComplete -= ServiceOnResourcePrepareComplete;
            _resourceFlowService.ResourceProgress -= service_ResourceProgress;
            _resourceFlowService.Cancel();
            ResourceLoadWindow.Close();
            return true;
        }

        public IResourcePanelView ShowAsUserControl(Window owner, ResourceJoint joint = ResourceJoint.All, ResourceLevel level = ResourceLevel.Free)
        {
            _level = level;
          return null;
        }

        /// <summary>
        /// Acts on windows from every instance, because WindowStorage is static.
        /// </summary>
        public void ControlWinShow(bool isHide)
        {
            if (isHide)
            {
                WindowStorage.HideCantRefWin();
            }
            else
            {
                WindowStorage.ShowAllWin();
            }
        }

        public int GetWinCount()
        {
            return WindowStorage.GetWinCount();
        }

        /// <summary>
        /// 得到窗口
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <param name="isWinformHostable"></param>
        /// <param name="isFullScreen"></param>
        /// <returns></returns>
        private ResouceWindow GetResourceWindow(ResourceInfo resourceInfo, bool isWinformHostable, bool isFullScreen)
        {
            // For a user control, the constructor's flag decides instead of WinFormHelper;
            // ResouceWindow receives the negation.
            var hostable = _playerType == PlayerType.UserControl ? _hasWinformHost : isWinformHostable;
            var resouceWindow = new ResouceWindow(_parentWindow, !hostable, AudioUtils.IsEditAudio(resourceInfo))
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#bccedc")),
                BorderThickness = new Thickness(1, 1, 1, 1),
                ShowInTaskbar = false,
            };
            // Reads the field, which only ShowAsDialog sets.
            if (_isFullScreen)
            {
                resouceWindow.WindowState = WindowState.Maximized;
            }
            // Once loaded, the window copies the parent's state, for example maximized, before
            // ChangeState runs.
            resouceWindow.Loaded += (sender, args) =>
            {
                if (resouceWindow.WindowState != resouceWindow.ParentWindow.WindowState)
                {
                    resouceWindow.WindowState = resouceWindow.ParentWindow.WindowState;
                }
                resouceWindow.ChangeState();
            };
            // Pixel sizes are divided by the system DPI factor. For example, at 1.25 the width
            // floor of 1024 becomes about 819 and the minimum height of 668 becomes about 534.
            double sysdpi = ScreenUtils.SysDpiSize;
            // A full-size window is used for user controls, edit audio and anything that is not
            // audio; plain audio gets a small bar instead.
            if (_playerType == PlayerType.UserControl || AudioUtils.IsEditAudio(resourceInfo) || !AudioUtils.IsAudio(resourceInfo))
            {
                // CenterOwner is skipped when the parent is itself a resource window; Left and Top
                // are set in both cases.
                if (!(_parentWindow is ResouceWindow))
                {
                    resouceWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                Point currentPoint = GetCurrentWindowPosition(_parentWindow);
                resouceWindow.Left = currentPoint.X;
                resouceWindow.Top = currentPoint.Y;
                // A normal parent is matched exactly. A maximized or missing parent gives its size
                // minus the offsets, and that size is then raised to the DPI-scaled floor.
                if (_parentWindow != null && _parentWindow.WindowState != WindowState.Maximized)
                {
                    resouceWindow.Width = _parentWindow.ActualWidth;
                    resouceWindow.Height = _parentWindow.ActualHeight;
                }
                else
                {
                    if (_parentWindow != null)
                    {
                        resouceWindow.Width = _parentWindow.ActualWidth - HorizontalOffset;
                        resouceWindow.Height = _parentWindow.ActualHeight - VerticalOffset;
                    }
                    if (resouceWindow.Width < 1024 / sysdpi)
                    {
                        resouceWindow.Width = (1024 / sysdpi).Round();
                    }
                    if (resouceWindow.Height < 768 / sysdpi)
                    {
                        resouceWindow.Height = (668 / sysdpi).Round();
                    }
                }
                resouceWindow.MinHeight = (668 / sysdpi).Round();
                resouceWindow.MinWidth = (800 / sysdpi).Round();
                resouceWindow.SetCanDrag(true);
            }
            else
            {
                // Plain audio gets a fixed, non-maximized bar with its own drag handler in place
                // of SetCanDrag.
                resouceWindow.WindowState = WindowState.Normal;
                resouceWindow.Width = (758/ sysdpi).Round();
                resouceWindow.Height = (66 / sysdpi).Round();
                resouceWindow.SetCanDrag(false);
                User32ImportUtils.RECT rt = new User32ImportUtils.RECT();
                // GetWindowRect gives the parent's screen rectangle, so the bar sits 10 in from
                // its left edge and 10 above its bottom edge.
                User32ImportUtils.GetWindowRect(new System.Windows.Interop.WindowInteropHelper(_parentWindow).Handle, ref rt);
                resouceWindow.Left = rt.left + 10;
                resouceWindow.Top = rt.bottom - 10 - resouceWindow.Height;
                resouceWindow.MouseLeftButtonDown += resouceWindow_MouseLeftButtonDown;
            }
            // The panel reads the _resourceInfo field and not the argument; callers make both the
            // same object before calling.
            resourceInfo.Owner = resouceWindow;
            var resourcePanel = new ResoucePanelForPrepareView(_resourceInfo, _userControl, _resourceCenterJoint);
            resouceWindow.Content = resourcePanel;
            resourcePanel.CloseEvent += resourcePanel_Close;
            resourcePanel.Owner = resouceWindow;

            // Registered under its resource so CheckResourceWindow can later find it through Top.
            WindowStorage.Push(resourceInfo, resouceWindow);
            return resouceWindow;
        }

        /// <summary>
        /// 根据父窗口位置计算放置预备课资源窗口的坐标
        /// </summary>
        /// <param name="parentWindow"></param>
        private Point GetCurrentWindowPosition(Window parentWindow)
        {
            // Returns the parent's top-left corner, or the origin when there is no parent or it is
            // maximized. With a 1040-high work area, a parent at Top 600 with height 500 gives 600
            // + 500 - 20 = 1080 > 1040, so Y becomes 0. A similar overflow on the right edge moves
            // both coordinates to 0.
            const int offSet = 20;//偏移量
            const double defaultOffset = 0;//默认向右偏移值
            if (_parentWindow == null)
            {
                Log.Write(Log.LogType.Debug, "父窗口为空", "resourceInfo " + StackTraceUtils.GetStackTrace());
                return new Point(0, 0);
            }
            if (_parentWindow.WindowState == WindowState.Maximized)
            {
                return new Point(0, 0);
            }

            double positionX = parentWindow.Left + defaultOffset;
            double positionY = parentWindow.Top + defaultOffset;

            if (positionY + parentWindow.ActualHeight - offSet > SystemParameters.WorkArea.Height)
            {
                positionY = 0;
                positionX += defaultOffset;
            }
            if (positionX + parentWindow.ActualWidth - offSet > SystemParameters.WorkArea.Width)
            {
                positionX = 0;
                positionY = 0;
            }
            return new Point(positionX, positionY);
        }

        /// <summary>
        /// 父窗口是否会出现透明的情况，修改父窗口为主窗口
        /// </summary>
        /// <param name="parentWindow"></param>
        private void PreHandlerParentWindow(Window parentWindow)
        {
            // Compares the given parent with the current resource center; only on a match is the
            // center's own parent used instead.
            IResourceCenterService resourceCenterService = ResourceCenterFactory.ResourceCenterService;
            if (parentWindow != null && parentWindow.Equals(resourceCenterService.GetCurrentResourceCenter()) && resourceCenterService.GetCurrentResourceCenter() != null)
            {
                _parentWindow = resourceCenterService.GetCurrentResourceCenter().ParentWindow;
            }
            else
            {
                _parentWindow = parentWindow;
            }
        }

        /// <summary>
        /// Skips the modal loading window if the flow has already completed.
        /// </summary>
        private void LoadPrepareResource()
        {
            if (!_isloadWindowClosed)
            {
                ResourceLoadWindow.ShowDialog();
            }
        }

        /// <summary>
        /// 检查关联的资源界面
        /// </summary>
        /// <returns></returns>
        private bool CheckResourceWindow()
        {
            // The raw resource is converted only to find a match in WindowStorage. A window counts
            // as open only while it still has a presentation source.
            var resouceInfo = FlowFactory.ResourceInfoService().Convert(_resource);
            var existWindowInfo = WindowStorage.Top(resouceInfo);
            if (existWindowInfo != null)
            {
                var resourceWindow = existWindowInfo.Window.Target as ResouceWindow;
                if (resourceWindow != null && PresentationSource.FromVisual(resourceWindow) != null)
                {
                    var panel = resourceWindow.Content as ResoucePanelForPrepareView;
                    if (panel != null)
                    {
                        panel.ReloadResourceCenter();
                    }
                    // Returns true even when the open window holds another panel type, so no new
                    // window opens in that case.
                    return true;
                }
            }
            return false;
        }
    }
}
