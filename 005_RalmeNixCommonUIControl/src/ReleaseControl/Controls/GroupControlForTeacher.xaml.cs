/*
 * Teacher variant of the group control: after InitializeComponent creates the markup elements,
 * ClassCb is stored in _classCheckBox, which would stay null if assigned earlier.
 */
using System.Windows.Controls;
using RalmeNix.CommonUIControl.ReleaseControl.ControlBase;
using RalmeNix.UIResources.Controls;
using RalmeNix.Utils;

namespace RalmeNix.CommonUIControl.ReleaseControl.Controls
{
    /// <summary>
    /// GroupControlForTeacher.xaml 的交互逻辑
    /// </summary>
    public partial class GroupControlForTeacher
    {
        public GroupControlForTeacher()
        {
            InitializeComponent();
            _classCheckBox = ClassCb;
        }
    }
}
