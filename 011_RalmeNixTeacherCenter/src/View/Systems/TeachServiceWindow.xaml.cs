/*
 * Window code-behind that loads its XAML layout, then binds it to a newly created
 * TechBridgeViewModel.
 */
using System.Windows;
using System.Windows.Controls;

using RalmeNix.TeacherCenter.ViewModel.Systems;

namespace RalmeNix.TeacherCenter.View.Systems
{
    /// <summary>
    /// TeachServiceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TeachServiceWindow : Window
    {
        public TeachServiceWindow()
        {
            InitializeComponent();
            // Every window instance creates its own view model instance.
            TechBridgeViewModel teachBridgeViewModel = new TechBridgeViewModel();
            this.DataContext = teachBridgeViewModel;
        }
    }
}
