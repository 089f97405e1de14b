using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.Message;
using JsonModel = RalmeNix.JsonModel;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.ViewModel.HomeWorkViewModel;

namespace RalmeNix.Paper.View.HomeWorkView
{
    /// <summary>
    /// The homework screen, the prepare centre's homework tab (019 RibbonDefault.xml builds it by
    /// name): the papers and game exercises of the current lesson's chapter, through
    /// HomeWorkMainViewModel. A saved paper or exercise (MSG_REFRESHHOMEWORKLIST) reloads the list.
    /// </summary>
    public partial class HomeWorkMainView : UserControl
    {
        private readonly HomeWorkMainViewModel _viewModel = new HomeWorkMainViewModel();

        public HomeWorkMainView()
        {
            InitializeComponent();
            _viewModel.OwnWindowService = new GetOwnWindowService(this);
            DataContext = _viewModel;
        }

        private void HomeWorkMainView_OnLoaded(object sender, RoutedEventArgs e)
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(PaperMsg.MSG_REFRESHHOMEWORKLIST, (Action)_viewModel.GetHomeWorkList, this);
            _viewModel.GetHomeWorkList();
        }

        private void HomeWorkMainView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(PaperMsg.MSG_REFRESHHOMEWORKLIST, this);
        }

        /// <summary>Mine or shared: the list is reloaded from its first page.</summary>
        private void RdoRange_OnChecked(object sender, RoutedEventArgs e)
        {
            if (!IsLoaded)
            {
                return;
            }
            _viewModel.IsSelectShareHomeWork = sender == RdoShare;
            _viewModel.GetHomeWorkList();
        }

        /// <summary>An item's button: the item becomes the selected one, then its action runs.</summary>
        private void ItemAction_OnClick(object sender, RoutedEventArgs e)
        {
            var button = (FrameworkElement)sender;
            _viewModel.SelectActivitieResourceInfo = button.DataContext as JsonModel.ActivitieResourceList.ActivitieResourceInfo;
            switch (button.Tag as string)
            {
                case "Browse":
                    _viewModel.Browser();
                    break;
                case "Push":
                    _viewModel.Push();
                    break;
                case "Collect":
                    _viewModel.Collect();
                    break;
                case "Delete":
                    _viewModel.Delete();
                    break;
            }
        }
    }
}
