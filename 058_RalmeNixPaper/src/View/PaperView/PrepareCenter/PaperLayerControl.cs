/*
 * Overlay control that picks up a PublishPaperViewModel from its Tag once loaded and re-raises
 * mouse-down on its layer border as a public event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using Point = System.Windows.Point;

namespace RalmeNix.Paper.View.PaperView.PrepareCenter
{
    /// <summary>
    /// PaperLayerControl.xaml 的交互逻辑
    /// </summary>
    public partial class PaperLayerControl
    {
        public ViewModel.PaperViewModel.PrepareCenter.PublishPaperViewModel PublishPaperVm;

        public PaperLayerControl()
        {
            InitializeComponent();
            Loaded += PaperLayerControl_Loaded;
        }

        private void PaperLayerControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Tag is read at Loaded, so a Tag set after construction but before loading is picked
            // up; any other Tag type leaves the field unchanged.
            if (Tag is ViewModel.PaperViewModel.PrepareCenter.PublishPaperViewModel)
            {
                PublishPaperVm = Tag as ViewModel.PaperViewModel.PrepareCenter.PublishPaperViewModel;
            }
        }

        public event MouseButtonEventHandler OnBdLayerMouseDown;
        private void BdLayer_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (OnBdLayerMouseDown != null)
            {
                // The original sender is forwarded, so subscribers see the border rather than this
                // control.
                OnBdLayerMouseDown(sender, e);
            }
        }
    }
}
