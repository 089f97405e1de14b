/*
 * Binds a ZipPlayerViewModel to the control and marks it edited when a resource property changes.
 * SetViewModel points RootDirctory at ZipRootDirctory, sets the DataContext and gives the model a
 * GetOwnWindowService built on this control. It then runs LoadedCommand and locks the property
 * panel if PropertiesCanEdit is false; any other view model type is ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.Resource.Panel;
using RalmeNix.LaunchMVVM;
using AddinService.EventArgs.Resource;
using AddinService.Interface.Resource.Other;

namespace RalmeNix.GeneralFile.View.PrepareCenter
{
    using RalmeNix.LaunchMVVM.ViewModel;

    /// <summary>
    /// ZipPlayerView.xaml 的交互逻辑
    /// </summary>
    public partial class ZipPlayerView : UserControl, IResourceView
    {
        public ZipPlayerView()
        {
            InitializeComponent();
        }
        #region interface

        public void Dispose()
        {
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            ViewModel.PrepareCenter.ZipPlayerViewModel viewModeBase = viewModel as ViewModel.PrepareCenter.ZipPlayerViewModel;
            if (viewModeBase != null)
            {
                // RootDirctory is copied from ZipRootDirctory before LoadedCommand runs, so the
                // command sees it already set.
                viewModeBase.RootDirctory = viewModeBase.ZipRootDirctory;
                this.DataContext = viewModeBase;
                // Also assigned before LoadedCommand, so the command can already use the window
                // service built on this control.
                viewModeBase.OwnWindowService = new GetOwnWindowService(this);
                viewModeBase.LoadedCommand.Execute(null);
                if (viewModeBase != null && !viewModeBase.PropertiesCanEdit)
                {
                    ResourcePro.IsEditable = false;
                }
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        #endregion
        private void ResourcePro_ResourcePropertyChanged(object sender, RoutedPropertyChangedEventArgs<AddinService.EventArgs.Resource.ResourcePropertyChangedEventArgs> e)
        {
            if (this.DataContext is RalmeNix.GeneralFile.ViewModel.Public.PubViewModeBase)
            {
                (this.DataContext as RalmeNix.GeneralFile.ViewModel.Public.PubViewModeBase).HaveEdit = true;
            }
        }
    }
}
