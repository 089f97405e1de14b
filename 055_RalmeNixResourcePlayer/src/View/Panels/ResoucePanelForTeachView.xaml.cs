using System.Windows;
using System.Windows.Controls;
using AddinService.EventArgs.Resource;
using AddinService.Enum.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;
using RalmeNix.ResourcePlayer.ViewModel.Panels;

namespace RalmeNix.ResourcePlayer.View.Panels
{
    /// <summary>
    /// 授课区的资源面板：标题、资源内容、底部功能条与侧边栏，作为图层嵌入授课中心（ShowAsUserControl）。
    /// 资源的播放、媒体控制和激活都交给面板里的资源视图。
    /// </summary>
    public partial class ResoucePanelForTeachView : UserControl, IResourcePanelView
    {
        private readonly ResourceInfo _resourceInfo;
        private readonly ResoucePanelForTeachViewModel _viewModel = new ResoucePanelForTeachViewModel();

        public ResoucePanelForTeachView(ResourceInfo resourceInfo, bool isMetaType, UserControl userControl, bool isJustFile)
        {
            InitializeComponent();
            _resourceInfo = resourceInfo;
            _viewModel.Close += sender => CloseEvent == null || CloseEvent(this);
            _viewModel.Load(resourceInfo, (sender, e) => OnResourcePrepareComplete(e), isMetaType, userControl, isJustFile);
            _viewModel.BottomForTeachViewModel.FullScreenEvent += sender => _viewModel.FullScreenChanged(this);
            DataContext = _viewModel;
        }

        public event CloseEventHandler CloseEvent;

        public event ResourceCompletedEventHandler ResourcePrepareComplete;

        /// <summary>
        /// The panel, not its view model, is the sender the layer host looks for.
        /// </summary>
        private void OnResourcePrepareComplete(CompletedEventArgs e)
        {
            var handler = ResourcePrepareComplete;
            if (handler != null) handler(this, e);
        }

        public ResourceTypeInfo GetResourceTypeInfo()
        {
            return _resourceInfo.TypeInfo;
        }

        public object GetResourceReserve()
        {
            return _resourceInfo.AddInfo == null ? null : _resourceInfo.AddInfo.Reserve;
        }

        public Size GetTitleBarSize()
        {
            return new Size(TitleBar.ActualWidth, TitleBar.ActualHeight);
        }

        public Size GetPanelSize()
        {
            return new Size(ActualWidth, ActualHeight);
        }

        public object GetUIContent()
        {
            return _viewModel.ResourceContent;
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public string Uri
        {
            get { return _resourceInfo.UriInfo == null ? null : _resourceInfo.UriInfo.Uri; }
        }

        public string Id
        {
            get { return _resourceInfo.Id; }
        }

        public ResourceShowType ResourceShowType
        {
            get { return _resourceInfo.ShowType; }
        }

        public bool IsFullScreen
        {
            get { return _viewModel.IsFullScreen; }
            set { _viewModel.IsFullScreen = value; }
        }

        public void UnFullScreen()
        {
            if (_viewModel.IsFullScreen)
            {
                _viewModel.FullScreenChanged(this);
            }
        }

        public string ExtendKey { get; set; }

        public bool IsBatchClose { get; set; }

        public void Active(object reserve)
        {
            var active = GetUIContent() as IActive;
            if (active != null) active.Active(reserve);
        }

        public void Shutdown()
        {
            _viewModel.OnClose(this);
        }

        #region 图层

        public void SetZIndex(int zindex)
        {
            Panel.SetZIndex(this, zindex);
        }

        public int GetZIndex()
        {
            return Panel.GetZIndex(this);
        }

        public void SetVisible(bool bVisiable)
        {
            Visibility = bVisiable ? Visibility.Visible : Visibility.Collapsed;
        }

        public bool GetVisible
        {
            get { return Visibility == Visibility.Visible; }
        }

        public void Remove()
        {
            var panel = Parent as Panel;
            if (panel != null) panel.Children.Remove(this);
        }

        #endregion

        #region 资源视图的媒体、遮挡与最小化

        public void Resum()
        {
            var media = GetUIContent() as IMedia;
            if (media != null) media.Resum();
        }

        public void Pause()
        {
            var media = GetUIContent() as IMedia;
            if (media != null) media.Pause();
        }

        public void SetBigPlayEnable(bool enable)
        {
            var media = GetUIContent() as IMedia;
            if (media != null) media.SetBigPlayEnable(enable);
        }

        public void ShadowedWinForm(bool needCapture)
        {
            var shadowed = GetUIContent() as IShadowedWinForm;
            if (shadowed != null) shadowed.ShadowedWinForm(needCapture);
        }

        public void UnShadowedWinForm()
        {
            var shadowed = GetUIContent() as IShadowedWinForm;
            if (shadowed != null) shadowed.UnShadowedWinForm();
        }

        public void Minimize()
        {
            var minimize = GetUIContent() as IMinimize;
            if (minimize != null) minimize.Minimize();
        }

        #endregion

        public void Dispose()
        {
            _viewModel.Dispose();
        }
    }
}
