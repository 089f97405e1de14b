using System.Windows;
using System.Windows.Controls;
using AddinService.Attributes.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.GeneralFile.ViewModel.TeachCenter;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.GeneralFile.View.TeachCenter
{
    /// <summary>
    /// ZipPlayerView.xaml 的交互逻辑
    /// </summary>
    public partial class ZipPlayerView : UserControl, IResourceView
    {
        public ZipPlayerView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            var zivm = viewModel as ZipPlayerViewModel;
            if (zivm != null)
            {
                // The browsing root is reset to the package root each time a view model is
                // attached.
                zivm.RootDirctory = zivm.ZipRootDirctory;

                DataContext = zivm;
                // Gives the view model access to this control's owning window.
                zivm.OwnWindowService = new GetOwnWindowService(this);
                zivm.LoadedCommand.Execute(null);
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }
    }
}
