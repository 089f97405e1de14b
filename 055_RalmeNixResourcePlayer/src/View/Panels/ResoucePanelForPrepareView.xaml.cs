using System.Windows;
using System.Windows.Controls;
using AddinService.Enum.ResourceCenter;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourceCenter;
using AddinService.Model.Resource;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourcePlayer.ViewModel.Panels;
using static AddinService.Interface.CoreService;

namespace RalmeNix.ResourcePlayer.View.Panels
{
    /// <summary>
    /// 备课区资源窗口（ResouceWindow）的内容：标题、资源内容、底部功能条、侧边栏和资源中心。
    /// 面板本身是资源中心的浮动宿主，资源中心按场景显示在上方或右侧，也可作为跨窗口引用的目标。
    /// </summary>
    public partial class ResoucePanelForPrepareView : UserControl, IResourceFloatPanelService
    {
        private readonly ResoucePanelForPrepareViewModel _viewModel = new ResoucePanelForPrepareViewModel();

        public ResoucePanelForPrepareView(ResourceInfo resourceInfo, UserControl userControl, ResourceCenterJoint resourceCenterJoint, bool isMetaType = false)
        {
            InitializeComponent();
            ResourceInfo = resourceInfo;
            // Without a scene from the caller, the scene the resource's view declares is used.
            ResourceCenterJoint = resourceCenterJoint == ResourceCenterJoint.None
                ? _viewModel.GetResourceCenterOption(resourceInfo)
                : resourceCenterJoint;
            _viewModel.OwnWindowService = new GetOwnWindowService(this);
            _viewModel.Close += sender =>
            {
                // The resource centre leaves this panel before the window closes.
                if (CloseResourcePanel != null) CloseResourcePanel(this);
                return CloseEvent == null || CloseEvent(this);
            };
            _viewModel.Load(resourceInfo, userControl,
                ResourceCenterFactory.ResourceCenterService.GetLocationPosition(ResourceCenterJoint), isMetaType);
            DataContext = _viewModel;
        }

        public ResourceInfo ResourceInfo { get; private set; }

        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// 所在的资源窗口
        /// </summary>
        public Window Owner
        {
            get { return ParentWindow; }
            set { ParentWindow = value; }
        }

        private bool HasResourceCenter
        {
            get
            {
                return _viewModel.ResourceCenterVisibility == Visibility.Visible ||
                       _viewModel.ResourceCenterTopVisibility == Visibility.Visible;
            }
        }

        private void ResoucePanelForPrepareView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (HasResourceCenter)
            {
                var service = ResourceCenterFactory.ResourceCenterService;
                var view = service.GetResourceSearchView(ResourceCenterJoint);
                service.SetResourceContentPanel(this);
                SetPanel(view);
            }
        }

        /// <summary>
        /// 已打开的资源再次打开时，资源中心回到本面板的场景。
        /// </summary>
        public void ReloadResourceCenter()
        {
            if (HasResourceCenter)
            {
                ResourceCenterFactory.ResourceCenterService.ChangeCurrentScene(ResourceCenterJoint, this);
            }
        }

        /// <summary>
        /// 能否作为引用资源的目标（带资源中心的面板才能接收拖入的资源）。
        /// </summary>
        public bool CanUseRef()
        {
            return HasResourceCenter;
        }

        /// <summary>
        /// 把本面板设为跨窗口引用的目标。
        /// </summary>
        public void SetThisToRef()
        {
            ResourceCenterFactory.ResourceCenterService.SetNeedRefWin(this);
        }

        #region IResourceFloatPanelService

        public void SetPanel(UserControl control)
        {
            ResourceCenterTop.Content = null;
            ResourceCenter.Content = null;
            if (_viewModel.ResourceCenterTopVisibility == Visibility.Visible)
            {
                ResourceCenterTop.Content = control;
            }
            else
            {
                ResourceCenter.Content = control;
            }
        }

        public event CloseEventHandler CloseResourcePanel;

        public ResourcePanelStatus PanelStatus { get; set; }

        public Window ParentWindow { get; set; }

        public bool DisplayCloseButton { get; set; }

        public ResourceCenterJoint ResourceCenterJoint { get; set; }

        public string LastUseFirstTableItem { get; set; }

        #endregion
    }
}
