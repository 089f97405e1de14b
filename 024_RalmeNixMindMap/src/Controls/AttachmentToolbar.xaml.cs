using System;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.MindMap.Controls
{
    /// <summary>
    /// The small bar shown under a node's attachment (DataContext: its FigureAttachmentInfo): open it,
    /// and delete it when the map may be changed. Each button hands the attachment to its callback.
    /// </summary>
    public partial class AttachmentToolbar : UserControl
    {
        public Action<object> OnZoomIn;
        public Action<object> OnDelete;
        public Action<object> OnEdit;

        /// <summary>Read on load: set it before the bar is shown.</summary>
        public bool Editable;

        public AttachmentToolbar()
        {
            InitializeComponent();
        }

        private void AttachmentToolbar_OnLoaded(object sender, RoutedEventArgs e)
        {
            BtnDelete.Visibility = Editable ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ZoomInOnClick(object sender, RoutedEventArgs e)
        {
            if (OnZoomIn != null)
            {
                OnZoomIn(DataContext);
            }
        }

        private void DeleteOnClick(object sender, RoutedEventArgs e)
        {
            if (OnDelete != null)
            {
                OnDelete(DataContext);
            }
        }
    }
}
