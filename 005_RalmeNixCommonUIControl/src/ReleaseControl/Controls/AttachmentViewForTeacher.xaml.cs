/*
 * Code-behind for the teacher variant of the attachment view, which only builds its XAML-defined
 * layout through InitializeComponent and adds no behaviour in code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RalmeNix.CommonUIControl.ReleaseControl.ControlBase;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.ReleaseControl.Controls
{
    /// <summary>
    /// AttachmentViewForTeacher.xaml 的交互逻辑
    /// </summary>
    internal partial class AttachmentViewForTeacher
    {
        public AttachmentViewForTeacher()
        {
            InitializeComponent();
        }
    }
}
