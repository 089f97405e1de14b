/*
 * A note editor linked to one subject through BelongSubjectId. The Remark dependency property
 * reports each change to the OnRemarkChanged callback, and the close click handler calls OnClosed.
 * When Editable is true at load, the text box is shown and focused in place of the read-only text
 * block.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.MindMap.Controls
{
    /// <summary>
    /// RemarkPanel.xaml 的交互逻辑
    /// </summary>
    public partial class RemarkPanel : UserControl
    {
        /// <summary>
        /// WPF calls this only when the effective value changes, so setting the same text twice
        /// reports once; if OnRemarkChanged is null, the change is dropped.
        /// </summary>
        public static readonly DependencyProperty RemarkProperty = DependencyProperty.Register("Remark", typeof(string), typeof(RemarkPanel), new PropertyMetadata("", (s, e) =>
        {
            var panel = s as RemarkPanel;
            if (panel == null)
            {
                return;
            }

            if (panel.OnRemarkChanged != null)
            {
                panel.OnRemarkChanged(panel, e.NewValue as string);
            }
        }));

        public int BelongSubjectId { get; set; }

        public string Remark
        {
            get { return (string) GetValue(RemarkProperty); }
            set { SetValue(RemarkProperty, value); }
        }

        public Action<RemarkPanel, string> OnRemarkChanged;
        public Action OnClosed;

        public bool Editable;

        public RemarkPanel()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (Editable)
            {
                InputBoxFocus();
            }
        }

        public void InputBoxFocus()
        {
            TxtRemark.Visibility = Visibility.Visible;
            TblRemark.Visibility = Visibility.Hidden;
            TxtRemark.Focus();
            // Hidden, unlike Collapsed, keeps the text block's layout space. The caret is placed
            // at TblRemark's text length, which is the end when both elements show the same text.
            TxtRemark.CaretIndex = TblRemark.Text.Length;
        }

        private void ClosePanelOnClick(object sender, RoutedEventArgs e)
        {
            if (OnClosed != null)
            {
                OnClosed();
            }
        }
    }
}
