/*
 * Lets the user pick a replacement for one question in a paper and closes its host window with the
 * outcome. The constructor keeps the question being replaced and the paper view model, and makes a
 * new list view model the DataContext. Loading the control and asking for a new batch both fetch
 * candidates through that view model with the same two inputs.
 */
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter;
using RalmeNix.Paper.ViewModel.SmartOrganizePaper;
using RalmeNix.UIResources.Controls;
using System.Windows;
using System.Windows.Controls;
using MelroRex.LaunchUtils;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;



namespace RalmeNix.Paper.View.SmartOrganizePaper
{
    /// <summary>
    /// QuestionListForReplace.xaml 的交互逻辑（指定题目替换）
    /// </summary>
    public partial class QuestionListForReplace
    {
        /// <summary>
        /// Set only by the replace click; stays null if nothing is selected or the selected item's
        /// DataContext is not a Question.
        /// </summary>
        public GetQuestionDetailResp.Question Question { get; set; }

        private GetQuestionDetailResp.Question _oldQuestion;

        private PublishPaperViewModel _paperVm;

        private QuestionListForReplaceViewModel _vm;

        public QuestionListForReplace(Question questionDetail, PublishPaperViewModel publishPaperVm)
        {
            InitializeComponent();
            _oldQuestion = questionDetail;
            _paperVm = publishPaperVm;
            _vm = new QuestionListForReplaceViewModel();
            DataContext = _vm;
        }

        private void QuestionListForReplace_OnLoaded(object sender, RoutedEventArgs e)
        {
            _vm.GetQuestionsForReplace(_oldQuestion, _paperVm);
        }

        private void AiBtnReplaceOnClick(object sender, RoutedEventArgs e)
        {
            if (_vm.SelectedItem != null)
            {
                Question = _vm.SelectedItem.DataContext as Question;
            }
            // Tag records the outcome before the window closes, true here and false on close, even
            // when no question was chosen.
            this.Tag = true;
            // Closes the nearest ancestor Window; if the control has none, nothing closes.
            Window win = VisualTreeUtils.GetAncestor<Window>(this);
            if (win != null) win.Close();

        }

        private void AiBtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            this.Tag = false;
            Window win = VisualTreeUtils.GetAncestor<Window>(this);
            if (win != null) win.Close();

        }

        private void BtnGetNewBatchOnClick(object sender, RoutedEventArgs e)
        {
            // Reuses the original question and paper, so each batch is fetched for the same
            // question.
            _vm.GetQuestionsForReplace(_oldQuestion, _paperVm);
        }
    }
}
