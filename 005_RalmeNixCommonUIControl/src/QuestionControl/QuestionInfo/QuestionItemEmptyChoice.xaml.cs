/*
 * Code-behind for a choice item whose check box stays checked whatever the user clicks.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
    /// <summary>
    ///     QuestionItemEmptyChoice.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionItemEmptyChoice : UserControl
    {
        public QuestionItemEmptyChoice()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The click has already toggled the box, so setting it back to true cancels any uncheck.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            ((CheckBox) sender).IsChecked = true;
        }
    }
}
