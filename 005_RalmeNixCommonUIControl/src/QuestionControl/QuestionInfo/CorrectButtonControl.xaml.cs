/*
 * Lets a grader mark a question's answer in a popup attached to CorrectButton, picking the editor
 * from the DataContext question's typelevel. For "4", one mark entry per blank is built with the
 * default score split across blanks; for "5" and "9", a single-question editor is shown. Opening
 * the popup while closed snapshots the current marks (a copy of MyAnswer, or the right/wrong flags
 * and score). CorrectButton_Closed, when it runs and isSave is false, writes that snapshot back
 * onto the question. A submit sets isSave only while OnCorrectButtonEvent handlers run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static RalmeNix.CommonUIControl.Language.LanguageFactory;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
    /// <summary>
    /// CorrectButtonControl.xaml 的交互逻辑
    /// </summary>
    public partial class CorrectButtonControl : UserControl
    {
        public CorrectButtonControl()
        {
            InitializeComponent();
            // On unload, the styles and popup content are cleared from the buttons.
            Unloaded += CorrectButtonControl_Unloaded;
        }

        private void CorrectButtonControl_Unloaded(object sender, RoutedEventArgs e)
        {
            CorrectButton.Style = null;
            CorrectButton.ShowContent = null;
            btnMenuRankClose.Style = null;
            btnRankSubmit.Style = null;
        }

        /// <summary>
        /// Rebuilds the popup content from the DataContext question. It does nothing unless
        /// DataContext is a GetQuestionDetailResp.Question, and it leaves the content alone when
        /// CorrectButtonVisibility is not Visible.
        /// </summary>
        public void InitControl()
        {
            if (!(DataContext is GetQuestionDetailResp.Question))
            {
                return;
            }
            var dc = DataContext as GetQuestionDetailResp.Question;
            // The button is collapsed first, so a question that is not to be marked leaves it
            // hidden on the early return.
            CorrectButton.Visibility = Visibility.Collapsed;
            if (dc.CorrectButtonVisibility != Visibility.Visible)
            {
                return;
            }
            CorrectButton.Visibility = dc.CorrectButtonVisibility;

            if (dc.typelevel == "4")
            {
                dc.MarkBalnkResultList= new List<GetQuestionDetailResp.MarkBalnkResult>();
                // Answers sharing a sequenceno form one blank, so the group count is the blank
                // count.
                var groupList = dc.answerlist.Select(a => a).GroupBy(a=>a.sequenceno).ToArray();
                //填空题判题
                var defaultscores = dc.defaultscore / groupList.Count();
                // Each blank gets the default score divided evenly and rounded to one decimal. For
                // example, 10 over 3 blanks gives 3.3 per blank.
                defaultscores = Math.Round(defaultscores, 1);
                for (int j = 0; j < groupList.Count(); j++)
                {
                    var markBlank = new GetQuestionDetailResp.MarkBalnkResult();
                    markBlank.GroupName = "QuestionCorrect" + (j + 1);
                    markBlank.BlankName = string.Format(LanguageKeys.CommonUIControl_Blank, j + 1);
                    //如果未作答
                    if (dc.MyAnswer == null || dc.MyAnswer.Count <= 0)
                    {
                        markBlank.IsWrongChecked = true;
                        markBlank.IsRightChecked = false;
                        // Every blank but the last gets the rounded share.
                        if (j + 1 < groupList.Count())
                        {
                            markBlank.DefaultScores = defaultscores;
                            markBlank.CorrectScores = "0";
                        }
                        else
                        {
                            // The last blank takes the remainder so the shares add up to
                            // defaultscore: 10 - 3.3 * 2 = 3.4.
                            markBlank.DefaultScores = dc.defaultscore - defaultscores * (groupList.Count() - 1);
                            markBlank.CorrectScores = "0";
                        }
                    }
                    else
                    {
                        if (j + 1 < groupList.Count())
                        {
                            markBlank.DefaultScores = defaultscores;
                        }
                        else
                        {
                            markBlank.DefaultScores = dc.defaultscore - defaultscores * (groupList.Count() - 1);
                        }
                        // When there are fewer answers than blanks, the loop stops here. The
                        // current entry is not added, so the list can be shorter than the blank
                        // count.
                        if (j >= dc.MyAnswer.Count)
                        {
                            break;
                        }

                        var result = dc.MyAnswer[j].result;
                        markBlank.IsWrongChecked = false;
                        markBlank.IsRightChecked = false;
                        // A result of "1" means wrong and "2" means right. Any other non-empty
                        // value leaves both unchecked, and an empty result also leaves the score
                        // as "".
                        if (!string.IsNullOrEmpty(result))
                        {
                            markBlank.IsWrongChecked = result == "1";
                            markBlank.IsRightChecked = result == "2";
                        }
                        markBlank.CorrectScores = "" ;
                        if (!string.IsNullOrEmpty(result))
                        {
                            // The invariant culture keeps "." as the decimal separator whatever
                            // the user's locale.
                            markBlank.CorrectScores = dc.MyAnswer[j].score.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                    dc.MarkBalnkResultList.Add(markBlank);
                }
                var bControl = new CorrectBlankQuestionControl();
                // The blank editor binds to the entry list. Content is set to null first so a
                // fresh control replaces any earlier one.
                CtlContent.DataContext = dc.MarkBalnkResultList;
                CtlContent.Content = null;
                CtlContent.Content = bControl;
            }
            else if(dc.typelevel=="5"||dc.typelevel=="9")
            {
                var control = new CorrectQuestionControl();
                // The marking score starts from the question's current Score.
                dc.CorrectScores = dc.Score;
                CtlContent.Content = null;
                CtlContent.Content = control;
            }
        }
        public event RoutedEventHandler OnCorrectButtonEvent;
        /// <summary>
        /// Raises OnCorrectButtonEvent with isSave true, so code that checks isSave during the
        /// handlers treats the close as a save. It resets isSave to false afterwards.
        /// </summary>
        private void BtnRankSubmit_OnClick(object sender, RoutedEventArgs e)
        {
            isSave = true;
            if (OnCorrectButtonEvent != null)
            {
                OnCorrectButtonEvent(sender, e);
            }
            isSave = false;
        }


        /// <summary>
        /// Closes the popup without saving, so the snapshot will be restored.
        /// </summary>
        private void BtnMenuRankClose_OnClick(object sender, RoutedEventArgs e)
        {
            isSave = false;
            CorrectButton.IsOpen = false;
        }

        public List<GetQuestionDetailResp.Answerlist> AnswerList { get; set; }

        /// <summary>
        /// A copy of MyAnswer taken when the popup opens for a blank question; it is used to undo
        /// unsaved marks.
        /// </summary>
        public List<GetQuestionDetailResp.Answerlist> UserAnswerList { get; set; }

        //判对
        public bool IsRightChecked { get; set; }

        //判错
        public bool IsWrongChecked { get; set; }

        //批改分数
        public string CorrectScores { get; set; }

        private bool isSave { get; set; }

        /// <summary>
        /// Undoes unsaved marking. For "4", it rebuilds MyAnswer from UserAnswerList and
        /// regenerates the entries with InitControl. For "5" and "9", it restores the three stored
        /// mark fields. If UserAnswerList is null or empty, MyAnswer is kept but the entries are
        /// still rebuilt.
        /// </summary>
        private void CorrectButton_Closed()
        {

            //关闭窗体，批改失效
            if (!isSave)
            {
                if (!(DataContext is GetQuestionDetailResp.Question))
                {
                    return;
                }
                var dc = DataContext as GetQuestionDetailResp.Question;
                if (dc.typelevel == "4")
                {
                    if (UserAnswerList != null&&UserAnswerList.Count>0)
                    {
                        // New Answerlist objects are made so the restored answers do not share
                        // instances with the snapshot. This keeps the snapshot reusable on a later
                        // close.
                        dc.MyAnswer=new List<GetQuestionDetailResp.Answerlist>();
                        foreach (var answerlist in UserAnswerList)
                        {
                            var answer = new GetQuestionDetailResp.Answerlist();
                            answer.content = answerlist.content;
                            answer.RightContent = answerlist.RightContent;
                            answer.result = answerlist.result;
                            answer.score = answerlist.score;
                            answer.sequenceno = answerlist.sequenceno;
                            dc.MyAnswer.Add(answer);
                        }
                    }
                    InitControl();
                }
                else if (dc.typelevel == "5" || dc.typelevel == "9")
                {

                    dc.IsRightChecked = IsRightChecked;
                    dc.IsWrongChecked = IsWrongChecked;
                    dc.CorrectScores = CorrectScores;
                }
            }
            isSave = false;
        }
        public event RoutedEventHandler OnClickCorrectButtonEvent;
        /// <summary>
        /// Raises OnClickCorrectButtonEvent, then clears isSave. When IsOpen is still false at
        /// click time, it prepares the editor and stores the values to restore later.
        /// </summary>
        private void CorrectButton_Click(object sender, RoutedEventArgs e)
        {
            if (OnClickCorrectButtonEvent != null)
            {
                OnClickCorrectButtonEvent(sender, e);
            }
            isSave = false;
            if (CorrectButton.IsOpen == false)
            {
                if (!(DataContext is GetQuestionDetailResp.Question))
                {
                    return;
                }
                var dc = DataContext as GetQuestionDetailResp.Question;
                if (dc.typelevel == "4")
                {
                    InitControl();
                    //分数默认值
                    if (dc.MyAnswer != null && dc.MyAnswer.Count > 0)
                    {
                        // Copies each answer field by field, so later changes to MyAnswer's items
                        // do not alter the snapshot.
                        UserAnswerList = new List<GetQuestionDetailResp.Answerlist>();
                        foreach (var answerlist in dc.MyAnswer)
                        {
                            var answer = new GetQuestionDetailResp.Answerlist();
                            answer.content = answerlist.content;
                            answer.RightContent = answerlist.RightContent;
                            answer.result = answerlist.result;
                            answer.score = answerlist.score;
                            answer.sequenceno = answerlist.sequenceno;
                            UserAnswerList.Add(answer);
                        }
                    }
                }
                else if (dc.typelevel == "5" || dc.typelevel == "9")
                {

                    InitControl();
                    // Uses the same codes as the blanks: "2" is right and "1" is wrong.
                    IsRightChecked = dc.markResult == "2";
                    IsWrongChecked = dc.markResult == "1";
                    CorrectScores = dc.Score;
                }
            }
        }
    }
}
