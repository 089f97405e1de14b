/*
 * When unloaded, this control walks the item containers that myItem has generated. In each one it
 * finds the Grid named "mygrid" in the item template and clears the Style of the AiRadioButton
 * found under that grid.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualBasic;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
    /// <summary>
    /// JudgeChoice.xaml 的交互逻辑
    /// </summary>
    public partial class JudgeChoice : UserControl
    {
        public JudgeChoice()
        {
            InitializeComponent();
            Unloaded += JudgeChoice_Unloaded;
        }

        void JudgeChoice_Unloaded(object sender, RoutedEventArgs e)
        {
            for (int idx = 0; idx < myItem.Items.Count; idx++)
            {
                // ContainerFromIndex gives null for items without a generated container, so those
                // items are skipped.
                object obj = myItem.ItemContainerGenerator.ContainerFromIndex(idx);
                if (obj != null)
                {
                    var content = obj as ContentPresenter;
                    if (content != null)
                    {
                        var template = content.ContentTemplate;
                        var childGrid = template.FindName("mygrid", content) as Grid;
                        // This returns rather than continuing, so the first container lacking
                        // "mygrid" ends the walk. Buttons in later items keep their styles.
                        if (childGrid == null) return;
                        var rb = MelroRex.LaunchUtils.VisualTreeUtils.GetChildObject<UIResources.Controls.AiRadioButton>(childGrid, "");
                        if (rb != null)
                        {
                            rb.Style = null;
                        }
                    }
                }
            }
        }
    }
}
