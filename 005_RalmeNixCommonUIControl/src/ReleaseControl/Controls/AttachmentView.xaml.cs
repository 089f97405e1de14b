/*
 * Code-behind that only builds the attachment view's XAML layout through InitializeComponent and
 * adds no fields, handlers or logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.CommonUIControl.ReleaseControl.ControlBase;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.ReleaseControl.Controls
{
    /// <summary>
    /// AttachmentView.xaml 的交互逻辑
    /// </summary>
    internal partial class AttachmentView
    {
        public AttachmentView()
        {
            InitializeComponent();
        }
    }
}
