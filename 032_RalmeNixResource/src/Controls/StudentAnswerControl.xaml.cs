/*
 * Code-behind for per-student answer entries. A single left click on an answered entry asks the
 * view model to show its detail, and the explain button toggles the entry's selection, sending it
 * to the view model's select or cancel command. Both handlers take the view model from the
 * control's DataContext and the student from the clicked element's own DataContext, and return
 * quietly when either is of another type. A toggle is refused with a prompt when the student has
 * no image answer, and the prompt's style follows the current run environment.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PushResource.getContentTaskAnswer;
using RalmeNix.Resource.ViewModel;
using RalmeNix.UIResources.Enums;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelroRex.LaunchUtils;

namespace RalmeNix.Resource.Controls
{
    /// <summary>
    /// StudentAnswerControl.xaml 的交互逻辑
    /// </summary>
    public partial class StudentAnswerControl : UserControl
    {
        /// <summary>
        /// VIEWMODEL
        /// </summary>
        public ResourceResultViewModel ViewModel { get { return DataContext as ResourceResultViewModel; } set { DataContext = value; } }
        /// <summary>
        /// 构造函数
        /// </summary>
        public StudentAnswerControl()
        {
            InitializeComponent();
        }

        #region Event Handler
        /// <summary>
        /// Answer_OnMouseLeftButtonDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Answer_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only single clicks act. The second press of a double click arrives with ClickCount 2
            // and is ignored.
            if (e.ClickCount == 1)
            {
                var viewM = DataContext as ResourceResultViewModel;
                if (viewM == null) return;
                var dataGrid = sender as Grid;
                if (dataGrid == null) return;
                var stuStatus = dataGrid.DataContext as StudentAnswerInfo;
                if (stuStatus == null) return;
                // Unanswered students have no detail to show, so clicks on them do nothing.
                if (stuStatus.IsAnswered)
                {
                    ViewModel.ShowDetailView(stuStatus);
                }
            }
        }

        private void BtnExplain_Click(object sender, RoutedEventArgs e)
        {
            var viewM = DataContext as ResourceResultViewModel;
            if (viewM == null) return;
            var btn = sender as Button;
            if (btn == null) return;
            var stuStatus = btn.DataContext as StudentAnswerInfo;
            if (stuStatus == null) return;

            // Counts answers whose answerType is not "2" and whose userAnswer FileUtils.IsImage
            // accepts. With none, IsChoice is left unchanged and only the prompt appears.
            if (stuStatus.contentAnswerList.Where(p => p.answerType != "2" && FileUtils.IsImage(p.userAnswer)).Count() < 1)
            {
                ShowMsg(LanguageFactory.GetStringByKey("Resource_NoPicAnswerResult"));
                return;
            }
            // The flag is flipped before a command runs, so the command sees the new state. A
            // false-to-true flip selects the student, and a true-to-false flip cancels the
            // selection.
            stuStatus.IsChoice = !stuStatus.IsChoice;
            if (stuStatus.IsChoice)
            {
                viewM.SelStuStatusCommand.Execute(stuStatus);
            }
            else
            {
                viewM.CancelChoiceCommand.Execute(stuStatus);
            }
        }

        private void ShowMsg(string msg)
        {
            // The Student environment gets the Student box style; every other environment gets
            // Teacher.
            var mode = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.Student ? ShowModes.Student : ShowModes.Teacher;
            BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(msg, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, mode);
        }

        #endregion
    }
}
