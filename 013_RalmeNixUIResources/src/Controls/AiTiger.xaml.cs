using System.Windows;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// Interaction logic for AiTiger.xaml
    /// </summary>
    public partial class AiTiger
    {
        /// <summary>
        /// Builds the visual tree declared in the matching XAML.
        /// </summary>
        public AiTiger()
        {
            InitializeComponent();
        }
    }
}
