/*
 * Code-behind for a judge-choice user control; it only loads its XAML and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.Question.View.QuestionEditControl.ItemControl
{
    /// <summary>
    /// JudgeChoiceBox.xaml 的交互逻辑
    /// </summary>
    public partial class JudgeChoiceBox : UserControl
    {

        public JudgeChoiceBox()
        {
            InitializeComponent();
        }



    }
}
