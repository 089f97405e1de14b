/*
 * Builds the group layout from XAML, then hands its ClassCb check box to the _classCheckBox field;
 * the order matters because InitializeComponent is what creates ClassCb.
 */
using System.Windows.Controls;
using RalmeNix.CommonUIControl.ReleaseControl.ControlBase;
using RalmeNix.UIResources.Controls;
using RalmeNix.Utils;

namespace RalmeNix.CommonUIControl.ReleaseControl.Controls
{
    /// <summary>
    /// GroupControl.xaml 的交互逻辑
    /// </summary>
    public partial class GroupControl
    {
        public GroupControl()
        {
            InitializeComponent();
            _classCheckBox = ClassCb;
        }
    }
}
