using System.Windows.Controls;

namespace RalmeNix.GeneralFile.View.HandwrittenRecognition
{
    /// <summary>
    /// The handwriting view's search panel, shown over it while the view model's
    /// SearchPanelVisiable is Visible.
    /// </summary>
    public partial class ResourceSearchPanel : UserControl
    {
        public ResourceSearchPanel()
        {
            InitializeComponent();
        }
    }
}
