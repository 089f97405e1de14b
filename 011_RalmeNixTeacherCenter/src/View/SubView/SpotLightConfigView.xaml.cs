/*
 * Shows the spotlight settings panel and binds it to the spotlight configuration held by the given
 * window's toolbar view model.
 */
using RalmeNix.UIResources;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.TeacherCenter.View.SubView
{
    /// <summary>
    /// SpotLightConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class SpotLightConfigView : UserControl
    {
        public SpotLightConfigView(AiDesktopWindow win)
        {
            InitializeComponent();
            // The window's toolbar view model must already exist when this runs, because its
            // spotlight settings become the panel's binding source.
            this.DataContext = win.ToolbarViewModel.SpotlightConfig;
        }
    }
}
