using System.Windows.Controls;

namespace Setup.Control.View
{
    /// <summary>
    /// The install panel: progress of the install steps.
    /// </summary>
    public partial class InstallationProcessView : UserControl
    {
        public InstallationProcessView()
        {
            InitializeComponent();
        }
    }
}
