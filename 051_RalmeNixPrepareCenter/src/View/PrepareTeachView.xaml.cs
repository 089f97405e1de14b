/*
 * Code-behind for a view. When it loads, it calls InitClass on its data context if that context is
 * a PrepareTeachViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.PrepareCenter.ViewModel;

namespace RalmeNix.PrepareCenter.View
{
    /// <summary>
    /// PrepareTeachView.xaml 的交互逻辑
    /// </summary>
    public partial class PrepareTeachView
    {
        public PrepareTeachView()
        {
            InitializeComponent();
        }
        private void PrepareTeachView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as PrepareTeachViewModel;
            // The as-cast gives null for any other or missing data context, and then nothing is
            // initialised.
            if (viewModel != null)
            {
                viewModel.InitClass();
            }
        }
    }
}
