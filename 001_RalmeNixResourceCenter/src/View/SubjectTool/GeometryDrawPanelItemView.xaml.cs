/*
 * Code-behind for the geometry drawing tab item. Once loaded, it gives a NewResourceViewModel data
 * context a window service that wraps this control, and it reports tab number "7".
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceCenter.ViewModel;

namespace RalmeNix.ResourceCenter.View.SubjectTool
{
    /// <summary>
    /// GeometryDrawPanelItemView.xaml 的交互逻辑
    /// </summary>
    public partial class GeometryDrawPanelItemView : UserControl
    {
        public GeometryDrawPanelItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on Loaded, after the data context is available; a data context of any other type is
        /// left alone.
        /// </summary>
        private void GeometryDrawPanelItemView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var dC = DataContext as NewResourceViewModel;
            if (dC != null)
            {
               
                dC.OwnWindowService = new GetOwnWindowService(this);
            }
        }
        /// <summary>
        /// A fixed string, not derived from the tab's position.
        /// </summary>
        public string GetTabItemNo
        {
            get { return "7"; }
        } 
    }
}
