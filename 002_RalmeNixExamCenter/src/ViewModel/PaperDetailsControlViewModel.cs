/*
 * Backs a paper-details view. It loads a paper response into PaperInfo, lets the user pick a level
 * to see its questions and accuracy, and lets default scores per question type be edited and
 * applied. SetPaperList converts the first returned paper into PaperInfo and OldPaperInfo. It then
 * calls SetSelectLevelInfo, which finds the question types present, builds QuestionList with a
 * default score for each type, and builds SelectQuestionInfoList plus a formatted TextBlock
 * summary. EditScoreChangedCommand validates score edits, and ModifyQuestionsScore writes them
 * onto the questions and then calls SetSelectLevelInfo again to refresh the summary.
 * LayerMouseDownCommand drives level selection through LayerMouseDown.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AddinService.Enum.Resource;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.ExamCenter.Language;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using PaperLevel = RalmeNix.JsonModel.Paper.GetPaperInfo.PaperLevel;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using System.Collections.Generic;
using RalmeNix.JsonModel.Other.GetDictItemList;
using MelroRex.LaunchUtils;

namespace RalmeNix.ExamCenter.ViewModel
{
    public class PaperDetailsControlViewModel : ViewModelBase
    {
        //是否编辑了评分项目
        public bool IsEditScore = false;
        private ObservableCollection<ModifyQuestionScoreInfo> _questionList;
        /// <summary>
        /// Distinct question type levels in first-seen order, rebuilt by SetSelectLevelInfo through
        /// GetQuestionTypeList. This order sets the order of the QuestionList entries and of the
        /// summary rows.
        /// </summary>
        private List<string> QuestionTypeList = new List<string>();
        private PaperList _paperInfo;
        /// <summary>
        /// One editable score entry per recognised question type, matched to questions by comparing
        /// QuestionId with a question's typelevel. ModifyQuestionsScore reads QuestionDefaultScore
        /// from these entries.
        /// </summary>
        public ObservableCollection<ModifyQuestionScoreInfo> QuestionList
        {
            get { return _questionList; }
            set
            {
                _questionList = value;
                RaisePropertyChanged(() => QuestionList);
            }
        }

        public PaperList PaperInfo
        {
            // Created empty on first read, and again if it was set to null, so the getter never
            // returns null. Bindings and callers can therefore read it before SetPaperList runs.
            get { return _paperInfo ?? (_paperInfo = new PaperList()); }
            set
            {
                _paperInfo = value;
                RaisePropertyChanged(() => PaperInfo);
            }
        }

        /// <summary>
        /// Filled by SetPaperList from the same paper as PaperInfo, into a PaperList instance of
        /// its own.
        /// </summary>
        public PaperList OldPaperInfo { get; set; }
        private Visibility _correctButtonVisibility = Visibility.Collapsed;

        public Visibility CorrectButtonVisibility
        {
            get { return _correctButtonVisibility; }
            set
            {
                _correctButtonVisibility = value;
                RaisePropertyChanged(() => CorrectButtonVisibility);
            }
        }

        public RalmeNix.JsonModel.Question.QuestionManager.QuestionDetailStyleEnum QuestionStyleEnum { get; set; }
        public ResourceInfo ResourceInfo;
        /// <summary>
        /// Bound to level clicks; it passes the clicked PaperLevel to LayerMouseDown.
        /// </summary>
        public ICommand LayerMouseDownCommand { get; set; }

        private string _studentId;
        /// <summary>
        /// Plain property. Unlike most properties here it raises no change notification, so
        /// bindings do not see later assignments.
        /// </summary>
        public string StudentId
        {
            get { return _studentId; }
            set { _studentId = value; }
        }

        private Visibility _upgradeExcerciseVisibility;
        /// <summary>
        /// Visible for normal levels and collapsed for upgrade-exercise levels. LayerMouseDown
        /// always sets this and UpgradeBlankklVisibility to opposite states.
        /// </summary>
        public Visibility UpgradeExcerciseVisibility
        {
            get { return _upgradeExcerciseVisibility; }
            set
            {
                _upgradeExcerciseVisibility = value;
                RaisePropertyChanged(() => UpgradeExcerciseVisibility);
            }
        }

        private Visibility _upgradeBlankklVisibility = Visibility.Collapsed;
        public Visibility UpgradeBlankklVisibility
        {
            get { return _upgradeBlankklVisibility; }
            set
            {
                _upgradeBlankklVisibility = value;
                RaisePropertyChanged(() => UpgradeBlankklVisibility);
            }
        }

        private string _levelquestionInfo;
        public string LevelQuestionInfo
        {
            get { return _levelquestionInfo; }
            set
            {
                _levelquestionInfo = value;
                RaisePropertyChanged(() => LevelQuestionInfo);
            }
        }

        private string _paperTitle;
        public string PaperTitle
        {
            get { return _paperTitle; }
            set
            {
                // Also writes the value into PaperInfo.title, so setting PaperTitle (as
                // SetPaperList and ClearData do) keeps the model's title in step with the bound
                // text.
                _paperTitle = value;
                PaperInfo.title = value;
                RaisePropertyChanged(() => PaperTitle);
            }
        }

        private UIElement _paperInfoTxt;
        /// <summary>
        /// Holds the TextBlock built by SetSelectLevelInfo; ClearData sets it back to null.
        /// </summary>
        public UIElement PaperInfoTxt
        {
            get { return _paperInfoTxt; }
            set
            {
                _paperInfoTxt = value;
                RaisePropertyChanged(() => PaperInfoTxt);
            }
        }

        private ObservableCollection<SelectQuestionInfo> _selectQuestionInfoList;
        public ObservableCollection<SelectQuestionInfo> SelectQuestionInfoList
        {
            // Created lazily like PaperInfo, so SetSelectLevelInfo can call Clear on it without a
            // null check.
            get { return _selectQuestionInfoList??(_selectQuestionInfoList=new ObservableCollection<SelectQuestionInfo>()); }
            set { _selectQuestionInfoList = value;
                RaisePropertyChanged(() => SelectQuestionInfoList);
            }
        }

        private String _examStatusName;
        public String ExamStatusName
        {
            get { return _examStatusName; }
            set
            {
                _examStatusName = value;
                RaisePropertyChanged(() => ExamStatusName);
            }
        }

        public PaperDetailsControlViewModel()
        {
            LayerMouseDownCommand = new RelayCommand<PaperLevel>(LayerMouseDown);
        }


        public List<Question> TempQuestionList { get; set; }

        private bool _isNowQuestionEdit;
        public bool IsNowQuestionEdit
        {
            get { return _isNowQuestionEdit; }
            set
            {
                // Raises PropertyChanged only when the value actually changes.
                if (_isNowQuestionEdit != value)
                {
                    _isNowQuestionEdit = value;
                    this.RaisePropertyChanged(() => IsNowQuestionEdit);
                }
            }
        }

        private ICommand _editScoreChangedCommand;
        public ICommand EditScoreChangedCommand
        {
            // Created on first access and then reused, so every binding gets the same command
            // instance.
            get { return _editScoreChangedCommand ?? (_editScoreChangedCommand = new RelayCommand<object>(EditScoreChangedCommand_Execute)); }
        }

        /// <summary>
        /// 编辑题目分数的事件
        /// </summary>
        /// <param name="obj"></param>
        void EditScoreChangedCommand_Execute(object obj)
        {
            // Any parameter that is not a ModifyQuestionScoreInfo is ignored.
            ModifyQuestionScoreInfo model = obj as ModifyQuestionScoreInfo;
            if (model == null) return;
            string value = model.QuestionDefaultScore;
            // An empty, non-numeric or out-of-range score is replaced by "1". Example: "150"
            // parses to 150, which is over 100, and becomes "1"; "2.5" passes and is kept; ""
            // becomes "1".
            if (!string.IsNullOrEmpty(value))
            {
                // The value is rejected only when both StringUtils checks fail, so anything either
                // check accepts goes on to double.Parse.
                if (!StringUtils.isNumberic(value) && !StringUtils.IsDouble(value))
                {
                    model.QuestionDefaultScore = "1";
                    return;
                }
                double fraction = double.Parse(value);
                // The bounds are inclusive: 0 and 100 are both kept.
                if (fraction < 0 || fraction > 100)
                {
                    model.QuestionDefaultScore = "1";
                    return;
                }
            }
            else
            {
                model.QuestionDefaultScore = "1";
            }
        }

        /// <summary>
        ///进度显示的点击事件
        /// </summary>
        /// <param name="paperLevel"></param>
        public void LayerMouseDown(PaperLevel paperLevel)
        {
            // A null level is ignored, so colours and the displayed questions stay unchanged.
            if (paperLevel == null) return;
            //重置颜色
            if (PaperInfo != null && PaperInfo.paperLevelList != null)
            {
                // Every level is first painted grey, so that only the clicked one ends up white
                // afterwards.
                foreach (var p in PaperInfo.paperLevelList)
                {
                    var color = ColorConverter.ConvertFromString("#EDEDED");
                    if (color != null)
                        p.LayerBackground = new SolidColorBrush((Color)(color));
                }
            }
            //设置颜色
            var color1 = ColorConverter.ConvertFromString("#FFFFFF");
            if (color1 != null)
                paperLevel.LayerBackground = new SolidColorBrush((Color)color1);
            //设置选中
            paperLevel.IsSelectLeveled = true;

            //练习题
            SetDisplayQuestions(paperLevel);
            //右边显示的级别信息
            if (PaperInfo != null)
                SetRightLeveledInfo(paperLevel, PaperInfo.paperLevelList);

            // Upgrade-exercise levels hide the upgrade section and show the blank placeholder
            // instead; other levels get the reverse.
            UpgradeExcerciseVisibility = paperLevel.IsUpgradeExcercise ? Visibility.Collapsed : Visibility.Visible;//练习题无升级练习

            UpgradeBlankklVisibility = paperLevel.IsUpgradeExcercise ? Visibility.Visible : Visibility.Collapsed;//练习题无升级练习
        }

        /// <summary>
        /// 设置显示的问题
        /// </summary>
        /// <param name="leveled"></param>
        public void SetDisplayQuestions(PaperLevel leveled)
        {
            // The displayed collection is cleared and refilled in place, so bindings to
            // DisplayQuestions keep working. Only the level's first chapter is used.
            if (PaperInfo == null) return;
            PaperInfo.DisplayQuestions.Clear();
            // Requires the level to have at least one entry in paperChapterList.
            foreach (var q in leveled.paperChapterList[0].QuestionList)
            {
                PaperInfo.DisplayQuestions.Add(q);
            }
        }

        /// <summary>
        /// 设置显示的问题
        /// </summary>
        /// <param name="paperLevel"></param>
        /// <param name="paperLevels"></param>
        public void SetRightLeveledInfo(PaperLevel paperLevel, ObservableCollection<PaperLevel> paperLevels)
        {
            // paperLevel must be an element of paperLevels, because its index there is used to
            // read the same level back.
            if (PaperInfo == null) return;
            int index = paperLevels.IndexOf(paperLevel);
            // Percent takes the level's accuracy, falling back to "0" when that is null or empty.
            PaperInfo.Percent = paperLevel.accuracy;
            if (string.IsNullOrEmpty(paperLevels[index].accuracy))
            {
                PaperInfo.Percent = "0";
            }
        }

        public void SetPaperList(GetPaperInfoResp paperInfoResp)
        {
            // A missing or empty paper list leaves all state as it was; otherwise only the first
            // paper is used.
            if (paperInfoResp.paperList == null || paperInfoResp.paperList.Count == 0) return;
            // The converter fills PaperInfo in place. It is then run again with the same arguments
            // into a new PaperList, which becomes OldPaperInfo.
            StudentPaperResultConvertPaperDetail.PaperStudentResultConvertPaperDetail(paperInfoResp.paperList[0], "14", HotType.OnlineExam, PaperInfo);
            OldPaperInfo = new PaperList();
            StudentPaperResultConvertPaperDetail.PaperStudentResultConvertPaperDetail(paperInfoResp.paperList[0], "14", HotType.OnlineExam, OldPaperInfo);

            // The summary has to be built after conversion, because it reads paperLevelList and
            // AllQuestionList from PaperInfo.
            SetSelectLevelInfo();
            PaperTitle = paperInfoResp.paperList[0].title;
        }

        /// <summary>
        /// 清理数据
        /// </summary>
        public void ClearData()
        {
            // Setting PaperTitle also blanks PaperInfo.title. QuestionList, SelectQuestionInfoList
            // and IsEditScore are not reset here.
            PaperTitle = "";
            PaperInfoTxt = null;
            PaperInfo.IsLayerControlVisibility = Visibility.Collapsed;
            if (PaperInfo.DisplayQuestions != null)
                PaperInfo.DisplayQuestions.Clear();
        }

        /// <summary>
        /// 修改题目的评分
        /// </summary>
        internal void ModifyQuestionsScore()
        {
            // Applies the edited score for each type to every question. A question without
            // children takes its type's score directly. A question with children has each child
            // scored and then takes the sum of its children.
            if (PaperInfo.AllQuestionList != null && PaperInfo.AllQuestionList.Count > 0)
            {
                for (int k = 0; k < PaperInfo.AllQuestionList.Count; k++)
                {
                    var q = PaperInfo.AllQuestionList[k];
                    if (q.childquestionlist == null || q.childquestionlist.Count == 0)
                    {
                        foreach (var qs in QuestionList)
                        {
                            // The first entry whose QuestionId equals the typelevel is used. A
                            // question whose type has no entry keeps its current score.
                            if (q.typelevel == qs.QuestionId)
                            {
                                // Type "4" is scored per blank: answers are grouped by sequenceno
                                // and the entry's score is multiplied by the number of groups.
                                // Example: sequenceno values 1, 1 and 2 give 2 groups, so a score
                                // of "1" yields 2.
                                if (q.typelevel != "4")
                                {
                                    q.defaultscore = System.Convert.ToDouble(qs.QuestionDefaultScore);
                                }
                                else
                                {
                                    var answers = q.answerlist.Select(a => a).GroupBy(a => a.sequenceno).ToArray();
                                    q.defaultscore = System.Convert.ToDouble(qs.QuestionDefaultScore) * answers.Count();
                                }
                                // Records that at least one question score was rewritten.
                                IsEditScore = true;
                                break;
                            }
                        }
                        continue;
                    }
                    // A parent's own type entry is not applied to it; its score is the sum of its
                    // children's scores. Example: children scored 2, 2 and 5 give the parent 9.
                    double questionDefaultScore = 0;
                    for (int j = 0; j < q.childquestionlist.Count; j++)
                    {
                        foreach (var qs in QuestionList)
                        {
                            if (q.childquestionlist[j].typelevel == qs.QuestionId)
                            {
                                if (q.childquestionlist[j].typelevel != "4")
                                {
                                    q.childquestionlist[j].defaultscore = System.Convert.ToDouble(qs.QuestionDefaultScore);
                                }
                                else
                                {
                                    var answers = q.childquestionlist[j].answerlist.Select(a => a).GroupBy(a => a.sequenceno).ToArray();
                                    q.childquestionlist[j].defaultscore = System.Convert.ToDouble(qs.QuestionDefaultScore) * answers.Count();
                                }
                                IsEditScore = true;
                                break;
                            }
                        }
                        // The child's score is added whether or not it matched an entry, so
                        // unmatched children contribute the score they already had.
                        questionDefaultScore += q.childquestionlist[j].defaultscore;
                    }
                    q.defaultscore = questionDefaultScore;
                }
            }
            // Rebinds DisplayQuestions to every question, replacing any view filtered by level,
            // and then rebuilds the summary. SetSelectLevelInfo also recreates the QuestionList
            // entries with their default score for each type.
            PaperInfo.DisplayQuestions = new ObservableCollection<Question>(PaperInfo.AllQuestionList);
            SetSelectLevelInfo();
        }

        public void SetSelectLevelInfo()
        {
            // The TextBlock is prepared first and published only at the end. An early return
            // therefore leaves the previous PaperInfoTxt and SelectQuestionInfoList in place.
            TextBlock levelQuestionInfoTxt = new TextBlock();
            levelQuestionInfoTxt.FontSize = 14;
            FontFamily myFont = new FontFamily("微软雅黑");
            levelQuestionInfoTxt.FontFamily = myFont;
            levelQuestionInfoTxt.TextWrapping = System.Windows.TextWrapping.Wrap;
            // Foreground colour for the counts and scores in the summary text.
            Color myColor = Color.FromRgb(202, 99, 51);

            // Both the paper levels and the questions must be present before anything is rebuilt.
            if (PaperInfo.paperLevelList == null || PaperInfo.paperLevelList.Count <= 0) return;
            ObservableCollection<SelectQuestionInfo> selectQuestionInfos = new ObservableCollection<SelectQuestionInfo>();
            ObservableCollection<Question> questions = new ObservableCollection<Question>();
            if (PaperInfo.AllQuestionList == null || PaperInfo.AllQuestionList.Count == 0)
                return;
            foreach (Question q in PaperInfo.AllQuestionList)
            {
                questions.Add(q);
            }
            QuestionTypeList = new List<string>();
            // Collects types from the top-level questions and their direct children into the
            // freshly reset QuestionTypeList.
            GetQuestionTypeList(questions);
            // An existing collection is cleared rather than replaced, so bindings that hold the
            // same instance see the new items.
            if (QuestionList == null)
            {
                QuestionList = new ObservableCollection<ModifyQuestionScoreInfo>();
            }
            else
            {
                QuestionList.Clear();
            }
            SelectQuestionInfoList.Clear(); 
            if (QuestionTypeList != null)
            {
                foreach (var item in QuestionTypeList)
                {
                    // Dictionary entries of type QUESTION_TYPE_LEVEL whose value equals this type
                    // code supply the display name used in the summary row.
                    List<DictInfo> dictInfos = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "QUESTION_TYPE_LEVEL" && o.dictValue == item).ToList();
                    ModifyQuestionScoreInfo qi = new ModifyQuestionScoreInfo();
                    // Types not listed here get no score entry and so cannot be edited, though
                    // they can still get a summary row. Default scores per question: 2 for types
                    // 1, 2, 3 and 9; 1 per blank for type 4; 5 for types 5 and 8.
                    switch (item)
                    {
                        case "1":
                            qi.QuestionName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SingleOption;
                            qi.QuestionId = "1";
                            qi.QuestionOtherName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Question1;
                            qi.QuestionDefaultScore = "2";
                            QuestionList.Add(qi);
                            break;
                        case "2":
                            qi.QuestionName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_MultiOption;
                            qi.QuestionId = "2";
                            qi.QuestionOtherName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Question1;
                            qi.QuestionDefaultScore = "2";
                            QuestionList.Add(qi);
                            break;
                        case "3":
                            qi.QuestionName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_JudgeQuestion;
                            qi.QuestionId = "3";
                            qi.QuestionOtherName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Question1;
                            qi.QuestionDefaultScore = "2";
                            QuestionList.Add(qi);
                            break;
                        case "4":
                            qi.QuestionName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_GapFilling;
                            qi.QuestionId = "4";
                            qi.QuestionOtherName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Null;
                            qi.QuestionDefaultScore = "1";
                            QuestionList.Add(qi);
                            break;
                        case "5":
                            qi.QuestionName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AnalyseQuestion;
                            qi.QuestionId = "5";
                            qi.QuestionOtherName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Question1;
                            qi.QuestionDefaultScore = "5";
                            QuestionList.Add(qi);
                            break;
                        case "8":
                            qi.QuestionName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ConnectionProblem;
                            qi.QuestionId = "8";
                            qi.QuestionOtherName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Question1;
                            qi.QuestionDefaultScore = "5";
                            QuestionList.Add(qi);
                            break;
                        case "9":
                            qi.QuestionName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ListenAndRepeat;
                            qi.QuestionId = "9";
                            qi.QuestionOtherName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Question1;
                            qi.QuestionDefaultScore = "2";
                            QuestionList.Add(qi);
                            break;
                    }
                    // Only top-level questions are counted, so a type that appears only among
                    // child questions gets a score entry but no summary row.
                    List<Question> qs = questions.Where(o => o.typelevel == item).ToList();
                    if (qs.Count > 0)
                    {
                        // The row's score is the sum of the current defaultscore values of the
                        // matching questions, including any written by ModifyQuestionsScore.
                        double score = 0;
                        foreach (var qd in qs)
                        {
                            score += qd.defaultscore;
                        }
                        SelectQuestionInfo selectQuestionInfo = new SelectQuestionInfo();
                        selectQuestionInfo.QuestionTypeId = item;
                        // The text reads as dictionary name, count, label, score and unit, ending
                        // with ';' so that rows can be joined into one listing.
                        selectQuestionInfo.LevelQuestionInfo = string.Format("{0}{1}{2}{3}{4};", dictInfos[0].dictName, qs.Count (), LanguageFactory.LanguageKeys.ExamCenter_DaoZongfen, score, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Score);
                        selectQuestionInfo.QuestionTypeName = dictInfos[0].dictName;
                        selectQuestionInfo.OtherInfo = LanguageFactory.LanguageKeys.ExamCenter_DaoZongfen;
                        selectQuestionInfo.FenInfo = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Score + ";";
                        selectQuestionInfo.QuestionNum = qs.Count ();
                        selectQuestionInfo.QuestionScores = score ;
                        selectQuestionInfos.Add(selectQuestionInfo);
                    }
                }
            }
            // Assigning the property to itself raises PropertyChanged for QuestionList again after
            // its items were rebuilt.
            QuestionList = QuestionList;
            // The last type row's ';' terminator becomes '。', so the listing ends like a sentence.
            SelectQuestionInfo last = selectQuestionInfos[selectQuestionInfos.Count - 1];
            last.FenInfo = last.FenInfo.Replace(';', '。');
            // The total row sums counts and scores across the type rows and is inserted at index 0
            // so it is shown first. Example: rows of 2 questions for 4 points and 1 question for 5
            // points give a total of 3 questions for 9 points.
            SelectQuestionInfo total = new SelectQuestionInfo();
            int qpaperquestionnums = 0;
            double qpaperquestionscores = 0;
            foreach (var l in selectQuestionInfos)
            {
                qpaperquestionnums += l.QuestionNum;
                qpaperquestionscores += l.QuestionScores;
            }
            total.LevelQuestionInfo = string.Format("{0}{1}{2}{3}{4}。", LanguageFactory.LanguageKeys.ExamCenter_Total, qpaperquestionnums, LanguageFactory.LanguageKeys.ExamCenter_DaotiManfen, qpaperquestionscores, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Score);
            total.QuestionTypeName = LanguageFactory.LanguageKeys.ExamCenter_Total;
            total.OtherInfo = LanguageFactory.LanguageKeys.ExamCenter_DaotiManfen;
            total.FenInfo = string.Format("{0} .", GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Score);
            total.QuestionNum = qpaperquestionnums;
            total.QuestionScores = qpaperquestionscores;
            selectQuestionInfos.Insert(0, total);
            // Each row is rendered as name, coloured count, label, coloured score and unit,
            // separated by spaces.
            foreach (var l in selectQuestionInfos)
            {
                levelQuestionInfoTxt.Inlines.Add(l.QuestionTypeName + " ");
                levelQuestionInfoTxt.Inlines.Add(
                  new Run()
                  {
                      Text = l.QuestionNum + " ",
                      Foreground = new SolidColorBrush(myColor)
                  });
                levelQuestionInfoTxt.Inlines.Add(l.OtherInfo + " ");
                levelQuestionInfoTxt.Inlines.Add(
                  new Run()
                  {
                      Text = l.QuestionScores + " ",
                      Foreground = new SolidColorBrush(myColor)
                  });
                levelQuestionInfoTxt.Inlines.Add(l.FenInfo + " ");
            }
            // The collection is replaced rather than the cleared one being filled, so change
            // notification fires for SelectQuestionInfoList.
            SelectQuestionInfoList = selectQuestionInfos;
            PaperInfoTxt = levelQuestionInfoTxt;
        }

        /// <summary>
        /// Appends to QuestionTypeList each typelevel not yet present, taken from the given
        /// questions and their direct children. It keeps first-seen order and skips duplicates;
        /// deeper descendants are not visited. The caller resets the list before calling.
        /// </summary>
        private void GetQuestionTypeList(ObservableCollection<Question> questions)
        {
            foreach (var question in questions)
            {
                if (!QuestionTypeList.Contains(question.typelevel))
                {
                    QuestionTypeList.Add(question.typelevel);
                }
                if (question.childquestionlist != null)
                {
                    foreach (var childq in question.childquestionlist)
                    {
                        if (!QuestionTypeList.Contains(childq.typelevel))
                        {
                            QuestionTypeList.Add(childq.typelevel);
                        }
                    }
                }

            }
        }
    }
}
