using System.Windows.Controls;

namespace RalmeNix.CustomControls.Empty
{
    /// <summary>
    /// The "no data" note a list shows in its place while it is empty; its owner shows and hides it.
    /// </summary>
    public partial class NoDataControl : UserControl
    {
        public NoDataControl()
        {
            InitializeComponent();
        }
    }
}
