/*
 * Loads the ConnectControl markup and adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
    /// <summary>
    /// ConnectControl.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectControl : UserControl
    {
        public ConnectControl()
        {
            InitializeComponent();
        }

    }
}
