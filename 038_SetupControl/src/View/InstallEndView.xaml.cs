/*
 * Code-behind for the final setup view; its constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace Setup.Control.View
{
    /// <summary>
    /// InstallEndView.xaml 的交互逻辑
    /// </summary>
    public partial class InstallEndView : UserControl
    {
        public InstallEndView()
        {
            InitializeComponent();
        }
    }
}
