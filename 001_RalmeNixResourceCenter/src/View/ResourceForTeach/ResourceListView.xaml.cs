/*
 * Shows a resource list whose view model arrives through the Tag property rather than the
 * DataContext. The view model is applied only when the control loads.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceCenter.ViewModel.ResourceForTeach;

namespace RalmeNix.ResourceCenter.View.ResourceForTeach
{
    /// <summary>
    /// ResourceListView.xaml 的交互逻辑
    /// </summary>
    public partial class ResourceListView : UserControl
    {
        public ResourceListView()
        {
            InitializeComponent();
            this.Loaded += ResourceListView_Loaded;
        }

        private void ResourceListView_Loaded(object sender, RoutedEventArgs e)
        {
            // The Tag must hold a ResourceForTeachViewModel by the time the control loads. The
            // window service is built around the inner list_myResource element, and the view model
            // then becomes this control's DataContext.
            ResourceForTeachViewModel viewModel = this.Tag as ResourceForTeachViewModel;
            if (viewModel != null)
            {
                viewModel.OwnWindowService = new GetOwnWindowService(list_myResource);
                this.DataContext = viewModel;
            }
        }
    }
}
