/*
 * Code-behind for a choice-question control whose items come from the ItemsControl named myItem.
 * When the control is unloaded, it walks the generated item containers and clears the Style of the
 * rich text box, radio button and check box found in each item's "mygrid" template grid. A click
 * handler also keeps any clicked check box checked.
 */
using RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl;
using RalmeNix.UIResources.Controls;
using System.Windows;
using System.Windows.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
    public partial class QuestionItemChoice
    {
        public QuestionItemChoice()
        {
            InitializeComponent();
            // Hooked once in the constructor, so the style clearing runs each time the control
            // leaves the visual tree.
            Unloaded += QuestionItemChoice_Unloaded;
        }

        void QuestionItemChoice_Unloaded(object sender, RoutedEventArgs e)
        {
            DisposeQuestionEvent();
        }

        public void DisposeQuestionEvent()
        {
            for (int i = 0; i < myItem.Items.Count; i++)
            {
                // ContainerFromIndex returns null for items whose containers have not been
                // generated, such as virtualized ones, so those items are skipped.
                var dd = myItem.ItemContainerGenerator.ContainerFromIndex(i);
                if (dd != null)
                {
                    ContentPresenter myContentPresenter = dd as ContentPresenter;
                    if (myContentPresenter != null)
                    {
                        DataTemplate myDataTemplate = myContentPresenter.ContentTemplate;
                        Grid container = myDataTemplate.FindName("mygrid", myContentPresenter) as Grid;
                        if (container == null)
                        {
                            // This returns from the whole method, so the items after the first one
                            // without a "mygrid" grid keep their styles.
                            return;
                        }

                        var box = VisualTreeUtils.GetChildObject<BindableRichTextBox>(container, "");
                        if (box != null)
                        {
                            box.Style = null;
                        }
                        var box1 = VisualTreeUtils.GetChildObject<AiRadioButton>(container, "");
                        if (box1 != null)
                        {
                            box1.Style = null;
                        }
                        var box2 = VisualTreeUtils.GetChildObject<AiCheckBox>(container, "");
                        if (box2 != null)
                        {
                            box2.Style = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Setting IsChecked back to true after the click means a click can never leave the check
        /// box unchecked.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            ((CheckBox)sender).IsChecked = true;
        }
    }
}
