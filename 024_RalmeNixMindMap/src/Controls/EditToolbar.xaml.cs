using System;
using System.Windows.Controls;

namespace RalmeNix.MindMap.Controls
{
    /// <summary>
    /// The editing toolbar of MindMapEditorView: subject, remark and attachment commands of the editor
    /// view model, and the style and background galleries.
    /// </summary>
    public partial class EditToolbar : UserControl, IDisposable
    {
        public EditToolbar()
        {
            InitializeComponent();
        }

        /// <summary>Closes an open drop-down and releases the style panel's selectors.</summary>
        public void Dispose()
        {
            RgStyles.IsDropDownOpen = false;
            RgBackground.IsDropDownOpen = false;
            StylesPanel.Dispose();
        }
    }
}
