/*
 * Hosts the photo projection view model and keeps it informed of new picture lists and of the
 * view's size. The constructor subscribes to the projection update message. Each message and the
 * Loaded event both go through UpdateSources, and Dispose unsubscribes.
 */
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.Resource;
using AddinService.Attributes.Resource;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AddinService.Message;
using RalmeNix.Core;
using RalmeNix.GeneralFile.ViewModel.TeachCenter;
using MelroRex.LaunchUtils;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;


namespace RalmeNix.GeneralFile.View.TeachCenter
{
    /// <summary>
    /// PhotoProjectionView.xaml 的交互逻辑
    /// </summary>
    [AddinService.Attributes.Resource.ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.PROJECT_PHOTOPROJECTION, TypeFile = AddinService.Enum.Resource.FormatType.File, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Prepare, ShowType = AddinService.Enum.Resource.ResourceShowType.PlayControl)]
    public partial class PhotoProjectionView : UserControl, IResourceView
    {
        private PhotoProjectionViewModel _vm;
        readonly object _lock = new object();
        public PhotoProjectionView()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(PhotoProjectionView_Loaded);
            // Subscribed before any view model is set, so messages that arrive earlier find no
            // view model and are dropped.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<List<string>>(ResourcePlayerMsg.MSG_PHOTOPROJECTION_UPDATE, UpdateSources, this);
        }

        private void PhotoProjectionView_Loaded(object sender, RoutedEventArgs e)
        {
            // Passes null for the list, so on load the view model gets the real size with no list
            // from a message.
            UpdateSources(null);
        }

        private void UpdateSources(List<string> urls)
        {
            // Invoke runs the update on the UI thread and waits for it, and the lock keeps updates
            // from overlapping. The size is set before the list is handed over, so each update
            // uses the view's size at that moment.
            DispatcherUtils.Invoke(new System.Action(() =>
            {
                lock (_lock)
                {
                    if (_vm != null)
                    {
                        _vm.ViewSize = new System.Windows.Size(this.ActualWidth, this.ActualHeight);
                        _vm.UpdateSources(urls);
                    }
                }
            }));
        }

        public void Dispose()
        {
            //解除之前的绑定
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(ResourcePlayerMsg.MSG_PHOTOPROJECTION_UPDATE, this);
        }

        public bool IsWinFormHostable()
        {
            return false;
        }
        public void SetViewModel(object viewModel)
        {
            // Anything other than a PhotoProjectionViewModel leaves _vm null and DataContext
            // unchanged, and later updates are skipped.
            _vm = viewModel as PhotoProjectionViewModel;
            if (_vm != null)
            {
                DataContext = _vm;
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }
    }
}
