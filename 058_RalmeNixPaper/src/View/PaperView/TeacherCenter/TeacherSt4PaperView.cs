/*
 * Shows a teacher's leveled paper. Clicking a level border marks that level as the only selected
 * one, rebuilds the displayed question list from its chapters with continuous numbering, and
 * writes the requirement text for advancing past it. An answer button toggles a property grid and,
 * for typelevel "8" questions, inserts a connection control once. The view model arrives through
 * SetViewModel, which also sets DataContext; until then the level click returns early. As a
 * resource part it returns itself as its UI object and reports that it is not WinForm-hostable.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.Paper.View.PaperView.PrepareCenter;
using RalmeNix.Paper.ViewModel.PaperViewModel.TeacherCenter;
using RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl;
using RalmeNix.UIResources.Controls;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.CommonUIControl.QuestionControl.QuestionInfo;
using RalmeNix.JsonModel.Question.QuestionManager.Converters;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using MelroRex.LaunchUtils;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;

namespace RalmeNix.Paper.View.PaperView.TeacherCenter
{
    /// <summary>
    /// TeacherSt4PaperView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.Start,
        TypeFile = FormatType.External,
        UsageEnvironment = ResourceEnvironment.EasyTeach)]
    public partial class TeacherSt4PaperView : IResourceView, IWinFormHostable, IResourcePart, IDisposable
    {
        /// <summary>
        /// Set only by SetViewModel; handlers check it for null before use.
        /// </summary>
        public TeacherSt4PaperViewModel St4PaperDetailVm;

        public TeacherSt4PaperView()
        {
            InitializeComponent();
        }

        private void BdLeveled_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Requires a non-empty level list; a click is also ignored unless the border's
            // DataContext is a PaperLevel.
            if (St4PaperDetailVm == null || St4PaperDetailVm.PaperInfo == null || St4PaperDetailVm.PaperInfo.paperLevelList == null || St4PaperDetailVm.PaperInfo.paperLevelList.Count <= 0)
            {
                return;
            }
            
            Border border = sender as Border;
            if (border == null)
            {
                return;
            }

            PaperLevel paperLevel = border.DataContext as PaperLevel;
            if (paperLevel == null)
            {
                return;
            }

            // Every level is cleared first so exactly one ends up selected.
            foreach (var level in St4PaperDetailVm.PaperInfo.paperLevelList)
            {
                level.IsSelectLeveled = false;
            }

            paperLevel.IsSelectLeveled = true;
            SetDisplayQuestions(paperLevel);
            SetRightLeveledInfo(paperLevel, St4PaperDetailVm.PaperInfo.paperLevelList);
        }

        public void SetDisplayQuestions(PaperLevel paperLevel)
        {
            if (St4PaperDetailVm == null || St4PaperDetailVm.PaperInfo == null || St4PaperDetailVm.PaperInfo.paperLevelList == null)
            {
                return;
            }

            if (paperLevel != null)
            {
                if (St4PaperDetailVm.PaperInfo.DisplayQuestions == null)
                {
                    St4PaperDetailVm.PaperInfo.DisplayQuestions = new System.Collections.ObjectModel.ObservableCollection<Question>();
                }

                // The existing collection is cleared and refilled rather than replaced, so
                // bindings to it see the change.
                St4PaperDetailVm.PaperInfo.DisplayQuestions.Clear();
                var index = 0;
                foreach (var chapter in paperLevel.paperChapterList)
                {
                    foreach (var question in chapter.paperQuestionList)
                    {
                        // Null questions and failed conversions are skipped without using up a
                        // number, e.g. three questions where the second converts to null are
                        // numbered 1 and 2.
                        if (question != null)
                        {
                            var q = QuestionModelConverter.PublishConvertQuestion(question);
                            if (q != null)
                            {
                                index++;
                                // Numbering continues across chapters instead of restarting in
                                // each.
                                q.questionsequence = index.ToString(CultureInfo.InvariantCulture);
                                St4PaperDetailVm.PaperInfo.DisplayQuestions.Add(q);
                            }
                        }
                    }
                }
            }
        }

        public void SetRightLeveledInfo(PaperLevel paperLevel, System.Collections.ObjectModel.ObservableCollection<PaperLevel> paperLevels)
        {
            // For levels A, B, C: clicking A or B shows the advance text naming the next level;
            // clicking C, the last, shows the done text naming C itself.
            var index = paperLevels.IndexOf(paperLevel);
            if (index + 1 >= paperLevels.Count)
            {
                txtLayerSetting.Text = LanguageKeys.GlobalLanguage_Done + "“" + paperLevel.levelName + "”" + LanguageKeys.GlobalLanguage_Requires + "：" + LanguageKeys.GlobalLanguage_SubjectiveCompleted + LanguageKeys.GlobalLanguage_AccuracyObjectiveQuestions;
            }
            else
            {
                txtLayerSetting.Text = LanguageKeys.GlobalLanguage_AdvanceTo + "“" + paperLevels[index + 1].levelName + "”" + LanguageKeys.GlobalLanguage_Requires + "：" + LanguageKeys.GlobalLanguage_SubjectiveCompleted + LanguageKeys.GlobalLanguage_AccuracyObjectiveQuestions;
            }

            // paperLevels[index] is the same item as paperLevel because index came from IndexOf;
            // an empty accuracy is shown as 0%.
            if (!string.IsNullOrEmpty(paperLevels[index].accuracy))
            {
                txtLayerSetting.Text = txtLayerSetting.Text + paperLevel.accuracy + "%";
            }
            else
            {
                txtLayerSetting.Text = txtLayerSetting.Text + "0%";
            }
        }

        public event RoutedEventHandler OntxtDetail;

        private void QuestionDetail_OnOntxtDetail(object sender, RoutedEventArgs e)
        {
            CloseMediaPlay();

            if (OntxtDetail != null)
            {
                OntxtDetail(sender, e);
            }
        }

        public void CloseMediaPlay()
        {
        }

        private void QuestionDetail_OnOnBtnPreviewNoteVideoOrAudio(object sender, RoutedEventArgs e)
        {
            GetChildQuestion();
        }

        private void QuestionDetail_OnOnBtnPreviewVideoOrAudio(object sender, RoutedEventArgs e)
        {
            GetChildQuestion();
        }

        public void GetChildQuestion()
        {
        }

        /// <summary>
        /// Toggles the answer/analysis grid; expanding switches the button to the collapse label,
        /// collapsing restores the original label.
        /// </summary>
        private void QuestionDetail_OnOnbtnAnswerShow(object sender, RoutedEventArgs e)
        {
            var Sender = sender as Button;

            if (Sender != null)
            {
                var gdAnsOrAnalysis = Sender.Parent as Grid;
                // gdProperty is looked up by name from the button's parent grid.
                var gdProperty = gdAnsOrAnalysis.FindName("gdProperty") as Grid;
                if (gdProperty != null && gdProperty.Visibility == Visibility.Collapsed)
                {
                    Sender.Content = LanguageKeys.GlobalLanguage_Collapse;
                    gdProperty.Visibility = Visibility.Visible;
                    var qic = VisualTreeUtils.GetChildObject<QuestionItemConnection>(gdProperty, "QicAnswer");
                    var question = gdProperty.DataContext as Question;
                    // The qic check means the connection control is added only on the first
                    // expansion, not on every one.
                    if ((question != null) && qic == null && question.typelevel == "8")
                    {
                        var myBoxAnswer = VisualTreeUtils.GetChildObject<BindableRichTextBox>(gdProperty, "myBoxAnswer");
                        var gdAnswerOrAnalysis = gdProperty.FindName("gdAnswerOrAnalysis") as Grid;
                        var qi = new QuestionItemConnection
                        {
                            Name = "QicAnswer",
                            IsLineShow = true,
                            DataContext = gdAnsOrAnalysis.DataContext as Question
                        };
                        Grid.SetRow(qi, 0);
                        Grid.SetColumn(qi, 1);
                        gdAnswerOrAnalysis.Children.Add(qi);
                        if (myBoxAnswer != null)
                        {
                            // The rich text answer is hidden so the connection control takes its
                            // place.
                            myBoxAnswer.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                else
                {
                    // A non-empty Uid selects the analysis-only label when collapsing.
                    if (string.IsNullOrEmpty(Sender.Uid))
                    {
                        Sender.Content = LanguageKeys.GlobalLanguage_AnswerOrAnalysis;
                    }
                    else
                    {
                        Sender.Content = LanguageKeys.GlobalLanguage_Analysis;
                    }
                    gdProperty.Visibility = Visibility.Collapsed;    
                }   
            }
        }

        public void SetViewModel(object viewModel)
        {
            // Any other type is ignored and the previous view model stays.
            if (viewModel is TeacherSt4PaperViewModel)
            {
                St4PaperDetailVm = viewModel as TeacherSt4PaperViewModel;
                DataContext = St4PaperDetailVm;
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void Dispose()
        {
        }
    }
}
