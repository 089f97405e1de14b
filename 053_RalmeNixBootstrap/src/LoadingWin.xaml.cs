/*
 * Shows a loading window bound to a LoadingViewModel and starts the model's loading process on
 * first activation.
 */
using System;
using System.Windows;
using RalmeNix.Bootstrap.ViewModel;

namespace RalmeNix.Bootstrap
{
    /// <summary>
    /// LoadingWin.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingWin : Window
    {
        private bool _isloadinged = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public LoadingWin()
        {
            InitializeComponent();

            this.DataContext = new LoadingViewModel();
        }

        private void LoadingWin_OnActivated(object sender, EventArgs e)
        {
            // Activated recurs on each refocus, so the flag makes the start run once; it retries
            // later if the data context isn't a LoadingViewModel.
            if (!_isloadinged)
            {
                var vm = this.DataContext as LoadingViewModel;
                if (vm != null)
                {
                    vm.LoadingProcessStart();
                    _isloadinged = true;
                }
            }
        }
    }
}
