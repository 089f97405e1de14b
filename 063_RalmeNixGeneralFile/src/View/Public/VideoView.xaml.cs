/*
 * Wraps a video player control in a WPF user control that serves as a resource view. SetViewModel
 * builds the WpfVideoControl once from the first VideoViewModel it gets, using that model's owner,
 * URI, a web proxy and a cloud-management flag, and adds it to TopGrid. Pause requests come from
 * the messenger's pause message, which the constructor registers, or from ShadowedWinForm.
 * UnShadowedWinForm resumes playback. Dispose removes the message handler and shuts the player
 * down, so later Pause and Resum calls find no player and do nothing.
 */
namespace RalmeNix.GeneralFile.View.Public
{
    using RalmeNix.Aiplayer.View;
    using RalmeNix.BusinessCommon;
    using RalmeNix.Core;
    using RalmeNix.CustomControls;
    using RalmeNix.GeneralFile.Service;
    using RalmeNix.GeneralFile.ViewModel.Public;
    using MelroRex.LaunchUtils;
    using AddinService;
    using AddinService.Attributes.Resource;
    using AddinService.Enum.Resource;
    using AddinService.Enum.ResourcePlayer;
    using static AddinService.Interface.CoreService;
    using AddinService.Interface.GeneralFile;
    using AddinService.Interface.GeneralFile.Service;
    using AddinService.Interface.Resource.Other;
    using AddinService.Interface.Resource.Panel;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using AddinService.Message;
    using RalmeNix.Core.Interface.Message;

    /// <summary>
    /// VideoView.xaml 的交互逻辑
    /// </summary>
    public partial class VideoView : UserControl, IResourceView, IWinFormHostable, IMedia, IShadowedWinForm
    {
        #region 变量
        /// <summary>
        /// Built lazily by SetViewModel. It is null before a VideoViewModel arrives and after
        /// Dispose.
        /// </summary>
        private WpfVideoControl _wpfVideoControl;
        #endregion

        #region 构造函数
        public VideoView()
        {
            InitializeComponent();
            // Registering in the constructor means a pause broadcast can reach this view even
            // before SetViewModel has built a player; Pause's null check covers that case.
            RegisterMsg();
        }

        public void Dispose()
        {
            // The handler is removed before the player is shut down and cleared, so the messenger
            // no longer holds this view and no pause lands on a dead player.
            UnregisterMsg();
            if (null != _wpfVideoControl)
            {
                _wpfVideoControl.ShutDown();
                _wpfVideoControl = null;
            }
        }

        #endregion
        #region 初始化
        private void RegisterMsg()
        {
            var messager = CoreFactory.GetInstance().GetMessangerService();
            //资源暂停
            messager.GetMessanger().UnRegister(ResourcePlayerMsg.MSG_PAUSEMEDIAPLAYER, this);
            // The UnRegister just before this removes any earlier handler for this view, so
            // calling RegisterMsg again still leaves exactly one callback.
            messager.GetMessanger().Register(ResourcePlayerMsg.MSG_PAUSEMEDIAPLAYER, () => this.Pause(), this);
        }

        private void UnregisterMsg()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(ResourcePlayerMsg.MSG_PAUSEMEDIAPLAYER, this);
        }
        #endregion

        #region IResourceView 接口实现
        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // A null model or one of another type is ignored, and both the DataContext and the
            // player stay as they were.
            var viewmodel = viewModel as VideoViewModel;
            if (null != viewmodel)
            {
                DataContext = viewmodel;
                // The player is created only once. A later view model replaces the DataContext but
                // keeps the player built for the first model's Uri.
                if (null == _wpfVideoControl)
                {
                    // The view itself becomes the owner when the view model supplies none.
                    var owner = viewmodel.Owner ?? (FrameworkElement)this;
                    
                    var proxy = BusinessFactory.GetInstance().GetProxyService().GetWebProxy(ContextService.AddInDataCtx.Proxy);
                    // This is true only when ResourceInfo exists and its UsageEnvironment is
                    // CloudManagement, and a missing ResourceInfo counts as not cloud.
                    var isCloudItem = viewmodel.ResourceInfo != null && viewmodel.ResourceInfo.UsageEnvironment == ResourceEnvironment.CloudManagement;
                    _wpfVideoControl = new WpfVideoControl(owner, viewmodel.Uri,proxy, isCloudItem);

                    _wpfVideoControl.HideTitleBar();

                    this.TopGrid.Children.Add(_wpfVideoControl);
                }
                // Editing can only be switched off here and is never switched back on.
                if (false == viewmodel.PropertiesCanEdit)
                {
                    this.ResourcePro.IsEditable = false;
                }
            }
        }

        public System.Windows.Controls.UserControl GetUIObject()
        {
            return this;
        }

        public void Resum()
        {
            if (null != _wpfVideoControl)
            {
                _wpfVideoControl.Play();
            }
        }

        public void Pause()
        {
            if (null != _wpfVideoControl)
            {
                _wpfVideoControl.Pause();
                // Every pause also forbids the big play button, because SetBigPlayEnable(false)
                // sets IsForbiddenBigPlay to true.
                this.SetBigPlayEnable(false);
            }
        }

        public void SetBigPlayEnable(bool enable)
        {
            // The flag is inverted: enable true gives IsForbiddenBigPlay false.
            _wpfVideoControl.IsForbiddenBigPlay = !enable;
        }


        #endregion //IResourceView 接口实现

        #region IShadowedWinForm
        /// <summary>
        /// 挡住WinForm
        /// </summary>
        /// <param name="needCapture">是否需要截屏</param>
        /// <remarks>Wpf窗体需要遮住当前处于可见状态的WinForm</remarks>
        public void ShadowedWinForm(bool needCapture)
        {
            // needCapture is ignored, and shadowing only pauses playback.
            Pause();
        }

        /// <summary>
        /// 取消挡住WinForm
        /// </summary>
        public void UnShadowedWinForm()
        {
            // This calls Play whenever a player exists, even if playback was already paused before
            // the view was shadowed.
            Resum();
        }

        #endregion

        private void ResourcePro_ResourcePropertyChanged(object sender, RoutedPropertyChangedEventArgs<AddinService.EventArgs.Resource.ResourcePropertyChangedEventArgs> e)
        {
            // Any property edit reported by the ResourcePro panel marks the view model as edited,
            // provided it derives from PubViewModeBase.
            if (this.DataContext is PubViewModeBase)
            {
                (this.DataContext as PubViewModeBase).HaveEdit = true;
            }
        }

    }
}
