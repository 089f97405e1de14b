/*
 * A WPF view that shows a single image resource in an embedded image viewer, with a
 * resource-property editor beside it. SetViewModel sets the DataContext and, for an
 * ImagePlayerViewModel whose PropertiesCanEdit is false, makes the editor read-only. On Loaded,
 * the view model gets a window service and the viewer is given the view model's ImageUrl. Any
 * property edit sets HaveEdit on a PubViewModeBase DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using AddinService.EventArgs.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.GeneralFile.ViewModel.PrepareCenter;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.GeneralFile.View.PrepareCenter
{
    /// <summary>
    /// ImagePlayerView.xaml 的交互逻辑
    /// </summary>
    public partial class ImagePlayerView : IResourceView
    {
        /// <summary>
        /// Set both in SetViewModel and again on Loaded from the DataContext.
        /// </summary>
        private ImagePlayerViewModel _imagePlayerViewModel;

        public ImagePlayerView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            // Releases the viewer's WebKit component.
            ImageViewer.WebKit.Dispose();
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // Any object becomes the DataContext. Only an ImagePlayerViewModel can change whether
            // the editor is editable.
            this.DataContext = viewModel;

            if (viewModel is ImagePlayerViewModel)
            {
                _imagePlayerViewModel = viewModel as ImagePlayerViewModel;
                if (_imagePlayerViewModel != null && !_imagePlayerViewModel.PropertiesCanEdit)
                {
                    // The editor is made read-only here and never turned back on, so a later view
                    // model can't enable it again.
                    ResourcePro.IsEditable = false;
                }
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        /// 资源属性修改事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResourcePro_ResourcePropertyChanged(object sender, RoutedPropertyChangedEventArgs<ResourcePropertyChangedEventArgs> e)
        {
            // Marks the view model as edited so the change can be picked up later.
            if (DataContext is ViewModel.Public.PubViewModeBase)
            {
                (DataContext as ViewModel.Public.PubViewModeBase).HaveEdit = true;
            }
        }

        private void ImagePlayerView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loading depends on the DataContext already being set, since it supplies ImageUrl and
            // receives the window service.
            _imagePlayerViewModel = this.DataContext as ImagePlayerViewModel;
            if (_imagePlayerViewModel != null)
            {
                IGetOwnWindowService ownWindow = new GetOwnWindowService(this);
                _imagePlayerViewModel.OwnWindowService = ownWindow;
                // The viewer always gets a one-item collection holding this resource's ImageUrl.
                ImageViewer.ImageFiles = new System.Collections.ObjectModel.ObservableCollection<string>()
                                         {
                                             _imagePlayerViewModel.ImageUrl
                                         };
            }
        }
    }
}
