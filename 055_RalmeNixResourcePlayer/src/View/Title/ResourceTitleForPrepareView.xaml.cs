/*
 * Title bar for the prepare environment; ResouceWindow looks up this control type to close the
 * window or update its state. SetViewModel accepts only a ResourceTitleForPrepareViewModel,
 * Dispose clears the DataContext, and GetEnvironment always reports PrepareCenter.
 */
using AddinService.Enum.ResourcePlayer;
using RalmeNix.CustomControls.ResourceTitleBarBase;
using RalmeNix.ResourcePlayer.ViewModel.Title;
using System.Windows;

namespace RalmeNix.ResourcePlayer.View.Title
{
    /// <summary>
    /// ResourceTitleView.xaml 的交互逻辑
    /// </summary>
    public partial class ResourceTitleForPrepareView : TitleBarForPrepareControlBase
    {
        public ResourceTitleForPrepareView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            DataContext = null;
        }

        public void SetViewModel(object viewModel)
        {
            ResourceTitleForPrepareViewModel titleViewModel = viewModel as ResourceTitleForPrepareViewModel;
            // Any other object, including null, is ignored and the current DataContext stays in
            // place.
            if (titleViewModel != null)
            {
                DataContext = titleViewModel;
            }
        }

        public FrameworkElement GetUIObject()
        {
            return this;
        }


        public ResourceEnvironment GetEnvironment()
        {
            return ResourceEnvironment.PrepareCenter; 
        }
    }
}
