/*
 * Code-behind for a user control. When the control loads, it gives a NewResourceViewModel found in
 * its DataContext a GetOwnWindowService built from this control, and it reports "1" as its tab
 * number.
 */
using RalmeNix.LaunchMVVM.Interface;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceCenter.ViewModel;

namespace RalmeNix.ResourceCenter.View.MaterialLibrary
{
    /// <summary>
    /// MyResourceView.xaml 的交互逻辑
    /// </summary>
    public partial class MyResourceView : UserControl
    {
        public MyResourceView()
        {
            InitializeComponent();

        }

        private void MyResourceView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // If DataContext is absent or of another type, nothing is set.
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
                return "1";
            }
        }
    }
}
