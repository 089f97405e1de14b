/*
 * Plays a screen video stream. SetViewModel keeps the URI given by the VideoScreenViewModel, and
 * the Loaded handler turns it into a stream URI, with an empty first argument, and starts
 * VideoCtrl. Dispose and FinishClass both shut the control down.
 */
using System.Windows;
using System.Windows.Controls;
using AddinService.Enum.Resource;
using AddinService.Interface.Projection.Service;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.GeneralFile.Language;
using RalmeNix.GeneralFile.ViewModel.TeachCenter;

namespace RalmeNix.GeneralFile.View.TeachCenter
{
    /// <summary>
    /// VideoScreenView.xaml 的交互逻辑
    /// </summary>
    public partial class VideoScreenView : UserControl, IResourceView, IFinishClass
    {
        private string _videoUri;
        private VideoScreenViewModel _vm;
        public VideoScreenView()
        {
            InitializeComponent();
        }

        private void VideoScreenView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // A null or empty URI starts nothing. This happens when the view model is missing or
            // of the wrong type, or when SetViewModel runs after Loaded.
            if (!string.IsNullOrEmpty(_videoUri))
            {
                var uri = ServerUriService.GetStreamUri(string.Empty, _videoUri, FormatType.VideoScreenFormat);
                VideoCtrl.Start(uri);
            }
        }

        public void Dispose()
        {
            VideoCtrl.ShutDown();
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            _vm = viewModel as VideoScreenViewModel;
            if (_vm != null)
            {
                _videoUri = _vm.GetVideoUri();
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }
        public void FinishClass()
        {
            Dispose();
        }
    }
}
