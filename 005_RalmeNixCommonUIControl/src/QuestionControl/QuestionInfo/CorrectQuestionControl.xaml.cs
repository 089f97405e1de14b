/*
 * Code-behind for the single-question marking editor that CorrectButtonControl shows for typelevel
 * "5" and "9"; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
    /// <summary>
    /// CorrectQuestionControl.xaml 的交互逻辑
    /// </summary>
    public partial class CorrectQuestionControl : UserControl
    {
        public CorrectQuestionControl()
        {
            InitializeComponent();
        }
    }
}
