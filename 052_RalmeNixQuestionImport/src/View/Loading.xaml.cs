/*
 * Shows progress while a Word document is analysed into questions, then passes the result on. When
 * the window loads, it subscribes to the import-cancelled message, raises the static
 * QuestionImportViewModel.IsImporting flag and starts DocumentAnalyseManager on the static
 * QuestionImportViewModel.FileName, handing it the progress bar, the label and Complete as
 * callback. Complete either closes on cancel, reports that nothing was found, or builds a
 * QuestionImportViewModel from the questions and QuestionChapter and broadcasts its paper as the
 * import-complete message. Cancellation arrives from the buttons or the messenger and always goes
 * through CancelAnalyse.
 */
using AddinService;
using AddinService.Enum.Question;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using AddinService.Model.Paper;
using RalmeNix.Core;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.QuestionImport.Language;
using RalmeNix.QuestionImport.Converts;
using RalmeNix.QuestionImport.ViewModel;
using RalmeNix.QuestionImport.ViewModel.WordAnalyse;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace RalmeNix.QuestionImport.View
{
    /// <summary>
    /// Loading.xaml 的交互逻辑
    /// </summary>
    public partial class Loading : Window
    {
        /// <summary>
        /// Created in loading_Loaded and null until then; every cancel handler calls into it.
        /// </summary>
        private DocumentAnalyseManager manager = null;

        /// <summary>
        /// Set by the caller before ShowDialog and handed to the view model, which ties each
        /// imported question to this chapter's BookId and CatalogId.
        /// </summary>
        public QuestionChapterParam QuestionChapter { get; set; }

        public Loading()
        {
            InitializeComponent();
            Loaded += loading_Loaded;
            Unloaded += LoadingUnloaded;
        }

        private void LoadingUnloaded(object sender, RoutedEventArgs e)
        {
            // Unregisters with the same token that was passed to Register, so a cancel message no
            // longer reaches this window once it is unloaded.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(PaperMsg.MSG_QUESTIONIMPORTCANCELLED, this);
        }

        private void loading_Loaded(object sender, RoutedEventArgs e)
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(PaperMsg.MSG_QUESTIONIMPORTCANCELLED, QuestionImportCancelled, this);
            // The flag is static and shared across windows; every branch of Complete sets it back
            // to false.
            QuestionImportViewModel.IsImporting = true;
            manager = new DocumentAnalyseManager();
            manager.Analyse(QuestionImportViewModel.FileName, myProcess, myProcessLabel, Complete);
        }

        private void Complete(List<Question> questionList, bool isCancel)
        {
            DispatcherUtils.Invoke(() =>
            {
                try
                {
                    if (isCancel)
                    {
                        this.Close();
                        QuestionImportViewModel.IsImporting = false;
                        return;
                    }
                    if (questionList == null || questionList.Count < 1)
                    {
                        // Null or empty result: fill the bar, show the no-questions text and close
                        // after two seconds with a timer that stops itself in its first Tick, so
                        // Close runs once.
                        myProcess.Value = 100;
                        myProcessLabel.Content = LanguageFactory.LanguageKeys.QuestionImport_NoAnalyzingquestions;
                        var closeTimer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
                        closeTimer.Tick += (s, args) => { closeTimer.Stop(); this.Close(); };
                        closeTimer.Start();
                        QuestionImportViewModel.IsImporting = false;
                        return;
                    }
                    // The window is hidden rather than closed; the built paper then goes to
                    // subscribers of the import-complete message.
                    this.Visibility = Visibility.Hidden;
                    var qVm = new QuestionImportViewModel
                    {
                        QuestionList = questionList,
                        QuestionChapter = QuestionChapter
                    };
                    qVm.StartEdit();

                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                       PaperMsg.MSG_QUESTIONIMPORTCOMPLETE, qVm.Paper);
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, "试题解析发生异常 异常信息为：" + ex);
                    myProcessLabel.Content = LanguageFactory.LanguageKeys.QuestionImport_NoAnalyzingquestions;
                    System.Threading.Thread.Sleep(2000);
                    this.Close();
                }
                finally
                {
                    QuestionImportViewModel.IsImporting = false;
                }
            });
        }

        private void win_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// 收到取消导入消息
        /// </summary>
        private void QuestionImportCancelled()
        {
            // Unlike the buttons, a cancel message also closes the window at once instead of
            // waiting for Complete.
            myProcessLabel.Content = LanguageFactory.LanguageKeys.QuestionImport_Cancelling;
            manager.CancelAnalyse();
            this.Close();
        }

        /// <summary>
        /// This and BtnClose_Click only ask the manager to stop; closing the window is left to the
        /// cancel branch of Complete.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            myProcessLabel.Content = LanguageFactory.LanguageKeys.QuestionImport_Cancelling;
            manager.CancelAnalyse();
        }

        private void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            e.Cancel = true;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            myProcessLabel.Content = LanguageFactory.LanguageKeys.QuestionImport_Cancelling;
            manager.CancelAnalyse();
        }
    }
}
