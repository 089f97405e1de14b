/*
 * Serves as the teaching resource panel through IResourceView. The host passes a view model in
 * through SetViewModel, gets this control back from GetUIObject, and is told it cannot be hosted
 * in WinForms. On load, the view model's search command fills the list.
 */
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.Resource.Panel;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceCenter.ViewModel.ResourceForTeach;

namespace RalmeNix.ResourceCenter.View.ResourceForTeach
{
    /// <summary>
    /// ResourceForTeachView.xaml 的交互逻辑
    /// </summary>
    public partial class ResourceForTeachView : UserControl, IResourceView
    {
        public ResourceForTeachView()
        {
            InitializeComponent();
            // The search runs at load time, after SetViewModel has normally set the DataContext.
            // If no view model was set, loading does nothing.
            this.Loaded += ResourceForTeachView_Loaded;
        }

        void ResourceForTeachView_Loaded(object sender, RoutedEventArgs e)
        {
            ResourceForTeachViewModel viewModel = this.DataContext as ResourceForTeachViewModel;
            if (viewModel != null)
            {
                viewModel.SearchResourceListCommand.Execute(null);
            }
        }

        public void Dispose()
        { }

        public UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        /// A view model of any other type is ignored, leaving the DataContext and window service
        /// unchanged.
        /// </summary>
        public void SetViewModel(object viewModel)
        {
            ResourceForTeachViewModel myViewModel = viewModel as ResourceForTeachViewModel;
            if (myViewModel != null)
            {
                myViewModel.OwnWindowService = new GetOwnWindowService(this);
                this.DataContext = myViewModel;
            }
        }
    }
}
