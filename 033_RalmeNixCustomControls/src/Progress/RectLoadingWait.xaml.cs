/*
 * User control whose content comes wholly from its XAML markup, loaded by InitializeComponent in
 * the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.CustomControls.Progress
{
    /// <summary>
    /// RectLoadingWait.xaml 的交互逻辑
    /// </summary>
    public partial class RectLoadingWait : UserControl
    {
        public RectLoadingWait()
        {
            InitializeComponent();
        }
    }
}
