using System.Windows.Controls;

namespace Setup.Control.View
{
    /// <summary>
    /// The first setup panel: install path, space and the install buttons.
    /// </summary>
    public partial class SetupView : UserControl
    {
        public SetupView()
        {
            InitializeComponent();
        }
    }
}
