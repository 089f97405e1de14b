namespace Uninstall.Control.View
{
    /// <summary>
    /// The first uninstall panel: the prompt and the button that starts the removal.
    /// </summary>
    public partial class UnInstallIndex
    {
        public UnInstallIndex()
        {
            InitializeComponent();
        }
    }
}
