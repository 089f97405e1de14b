using RalmeNix.ResourcePlayer.ViewModel.Title;
using System.Windows;
using System.Windows.Controls;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.CustomControls.ResourceTitleBarBase;

namespace RalmeNix.ResourcePlayer.View.Title
{
    /// <summary>
    /// ResourceTitleView.xaml 的交互逻辑
    /// </summary>
    public partial class ResourceTitleForTeachView : UserControl
    {
        public ResourceTitleForTeachView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears the DataContext so the view no longer holds its view model.
        /// </summary>
        public void Dispose()
        {
            DataContext = null;
        }

        /// <summary>
        /// Does nothing, so whatever view model is passed is never bound to this title bar.
        /// </summary>
        public void SetViewModel(object viewModel)
        {
            
        }

        public FrameworkElement GetUIObject()
        {
            return this;
        }
        /// <summary>
        /// The teach title bar reports the teaching environment, as the teach bottom bar does.
        /// </summary>
        public ResourceEnvironment GetEnvironment()
        {
            return ResourceEnvironment.LocalTeaching;
        }
    }
}
