/*
 * Code-behind for a user control. Once the control is loaded, it gives a NewResourceViewModel
 * found in its DataContext a GetOwnWindowService built from this control, and it reports "4" as
 * its tab number.
 */
using RalmeNix.LaunchMVVM.Interface;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceCenter.ViewModel;

namespace RalmeNix.ResourceCenter.View.MaterialLibrary
{
    /// <summary>
    /// SynchronizationResourceView.xaml 的交互逻辑
    /// </summary>
    public partial class SynchronizationResourceView : UserControl
    {
        public SynchronizationResourceView()
        {
            InitializeComponent();

        }

        private void SynchronizationResourceView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // If DataContext is absent or of another type, the handler does nothing.
            NewResourceViewModel viewModel = DataContext as NewResourceViewModel;
            if (viewModel != null)
            {
                viewModel.OwnWindowService = new GetOwnWindowService(this);
            }
        }

        public string GetTabItemNo
        {
            get
            {
                return "4";
            }
        }
    }
}
