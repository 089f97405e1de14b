/*
 * Tracks the questions chosen for a paper, grouped into up to five levels, and keeps the running
 * totals and per-level summary rows that the selection panel binds to. The constructor wires four
 * relay commands and then calls InitData, which seeds one placeholder level. AddLayer turns that
 * placeholder into an editable level or appends new levels, moving the selection to the newest
 * one. SettingLayerInfo opens a modal dialog whose callback, OnLayerSettingComplete, writes the
 * new accuracy back to the selected level. Both delete methods clear questions from chapter lists,
 * recount with SetTopQuestionInfo and then SetSelectLevelInfo, and broadcast an
 * unselected-question message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalmeNix.LaunchMVVM.ViewModel;
using System.Collections.ObjectModel;
using RalmeNix.LaunchMVVM.Command;
using System.Windows.Input;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using System.Windows;
using RalmeNix.Paper.Language;
using RalmeNix.Core;
using AddinService.Message;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.UIResources.Controls;
using RalmeNix.BusinessCommon;
using AddinService.Enum.Question;
using MelroRex.LaunchUtils;
using RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter;
using RalmeNix.UIResources.Enums;
using RalmeNix.JsonModel.Other.GetDictItemList;
using AddinService.Enum;
using System.Globalization;

namespace RalmeNix.Paper.ViewModel.SelectQuestionViewModel
{
    /// <summary>
    /// Plain holder of a file path, a file name and a second path string; no logic is attached to
    /// it.
    /// </summary>
    class ImportFileInfo
    {
        public string filePath { get; set; }

        public string fileName { get; set; }

        public string iniPath { get; set; }
    }

    /// <summary>
    /// 已选择试题数量统计
    /// </summary>
    public class SelectQuestionNumberStatisticsViewModel : ViewModelBase
    {

        /// <summary>
        /// 所有已选择试题数量
        /// </summary>
        private int _selectQuestionCount;
        /// <summary>
        /// Number of displayed questions across every level, recomputed by SetTopQuestionInfo.
        /// DeleteAllQuestion does nothing while this is zero or less, so it must be current before
        /// that runs. The setter notifies on every assignment, even an unchanged one.
        /// </summary>
        public int SelectQuestionCount
        {
            get { return _selectQuestionCount; }
            set
            {
                _selectQuestionCount = value;
                RaisePropertyChanged("SelectQuestionCount");
            }
        }

        /// <summary>
        /// 满分值
        /// </summary>
        private double _selectQuestionScore;
        /// <summary>
        /// Sum of defaultscore over the same questions counted in SelectQuestionCount; it is a
        /// double so fractional scores add without rounding.
        /// </summary>
        public double SelectQuestionScore
        {
            get { return _selectQuestionScore; }
            set
            {
                _selectQuestionScore = value;
                RaisePropertyChanged("SelectQuestionScore");
            }
        }

        #region 分层信息

        /// <summary>
        /// 系统自动生成的层次
        /// </summary>
        private ObservableCollection<PaperLevel> _paperLevelList;
        /// <summary>
        /// Levels in display order. AddLayer and SettingLayerInfo work by position in this list,
        /// while DeleteLevelQuestion finds a level by its levelOrder string. The setter only
        /// notifies when a different collection instance is assigned.
        /// </summary>
        public ObservableCollection<PaperLevel> PaperLevelList
        {
            get { return _paperLevelList; }
            set
            {
                if (_paperLevelList != value)
                {
                    _paperLevelList = value;
                    RaisePropertyChanged("paperLevelList");
                }
            }
        }

        #region UI绑定属性

        /// <summary>
        /// 分层设置面板的显示隐藏
        /// </summary>
        private Visibility _layerSettingVisibility = Visibility.Collapsed;
        /// <summary>
        /// Equal assignments return early without notifying. Within this class it is only ever set
        /// to Visible, from AddLayer.
        /// </summary>
        public Visibility LayerSettingVisibility
        {
            get { return _layerSettingVisibility; }
            set
            {
                if (_layerSettingVisibility == value)
                {
                    return;
                }
                _layerSettingVisibility = value;
                RaisePropertyChanged("LayerSettingVisibility");
            }
        }

        /// <summary>
        /// 分层设置面板ViewModel
        /// </summary>
        public PaperLayerSettingViewModel LayerSettingVm { get; set; }

        /// <summary>
        /// 游戏模板信息界面的显示隐藏
        /// </summary>
        private Visibility _gameTemplateInfoVisibility = Visibility.Collapsed;
        /// <summary>
        /// Together with IsGameSupportLayert this gates AddLayer: while this is Visible and the
        /// template lacks layer support, adding a level is refused with a message.
        /// </summary>
        public Visibility GameTemplateInfoVisibility
        {
            get { return _gameTemplateInfoVisibility; }
            set
            {
                _gameTemplateInfoVisibility = value;
                RaisePropertyChanged("GameTemplateInfoVisibility");
            }
        }

        /// <summary>
        /// 当前游戏名称
        /// </summary>
        private string _gameTemplateName;
        public string GameTemplateName
        {
            get { return _gameTemplateName; }
            set
            {
                _gameTemplateName = value;
                RaisePropertyChanged("GameTemplateName");
            }
        }

        /// <summary>
        /// 当前的游戏模板是否支持分层组卷
        /// </summary>
        private bool _isGameSupportLayert;
        public bool IsGameSupportLayert
        {
            get { return _isGameSupportLayert; }
            set
            {
                _isGameSupportLayert = value;
                RaisePropertyChanged("IsGameSupportLayert");
            }
        }

        #endregion

        #endregion

        #region SelectQuestionNumberStatisticsViewModel 的构造函数 以及 初始化

        /// <summary>
        /// 已选择试题数量统计ViewModel的构造函数
        /// </summary>
        public SelectQuestionNumberStatisticsViewModel()
            : base()
        {
            // LevelDeleteQuestionCommand takes the bound SelectQuestionInfo row as its parameter,
            // which names both the level and the question type to delete.
            AddLayerCommand = new RelayCommand(AddLayer);
            SettingLayerCommand = new RelayCommand(SettingLayerInfo);
            DeleteAllQuestionCommand = new RelayCommand(DeleteAllQuestion);
            LevelDeleteQuestionCommand = new RelayCommand<SelectQuestionInfo>(DeleteLevelQuestion);
            // InitData runs last, so the view model starts with one placeholder level and zero
            // totals.
            InitData();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData()
        {
            // The list is replaced rather than cleared, so a bound view receives a new collection
            // and any earlier levels and their questions are dropped.
            PaperLevelList = new ObservableCollection<PaperLevel>();
            PaperLevel firstLevel = new PaperLevel();
            // IsLoadAdd marks this entry as the add-level placeholder; AddLayer checks it to
            // convert the entry in place instead of appending a second level.
            firstLevel.IsLoadAdd = true;
            firstLevel.levelOrder = "1";
            firstLevel.accuracy = "100";
            firstLevel.responseRate = "100";
            // The format string's first slot receives the accuracy, here "100".
            firstLevel.AccuracyInfo = string.Format(LanguageFactory.LanguageKeys.Paper_SubjectiveQuestionsAllFinished, firstLevel.accuracy);
            firstLevel.IsEdit = false;
            firstLevel.IsSelectLeveled = true;
            // The list is still empty at this point, so the lookup yields the first default level
            // name.
            firstLevel.levelName = GetDefaultLayerName(PaperLevelList);
            firstLevel.LevelQuestionInfoVisibility = Visibility.Visible;
            // levelOrder is recomputed from the count; with the list still empty this gives "1",
            // the same value set above.
            firstLevel.levelOrder = (PaperLevelList.Count + 1).ToString(CultureInfo.InvariantCulture);
            PaperLevelList.Add(firstLevel);

            SelectQuestionCount = 0;
            SelectQuestionScore = 0;
        }

        #endregion

        #region 分层设置相关功能

        #region 添加层次相关功能

        /// <summary>
        /// 添加层次命令
        /// </summary>
        public ICommand AddLayerCommand { get; set; }

        /// <summary>
        /// 添加层次按钮事件
        /// </summary>
        public void AddLayer()
        {
            // The template check comes first, so an unsupported template shows its own message
            // even when five levels already exist.
            if (GameTemplateInfoVisibility == Visibility.Visible && !IsGameSupportLayert)
            {//当前游戏模板不支持分层组卷  并且  当前的游戏模板界面显示
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.Paper_UnfitLeveledGame,
                    RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            // Five is the cap, matching the five default names in GetDefaultLayerName and the
            // check in CanAddLayerRelease.
            if (PaperLevelList != null && PaperLevelList.Count >= 5)
            {//层级超过五个次提示不能添加
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.Paper_CreateFiveLevels,
                    RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            if (PaperLevelList == null)
            {
                PaperLevelList = new ObservableCollection<PaperLevel>();
            }
            // A lone placeholder is converted rather than joined by a second level, so the first
            // click still leaves one level, now editable, selected and expanded.
            if (PaperLevelList.Count == 1 && PaperLevelList[0].IsLoadAdd)
            {
                // 如果只有一个【添加层次】按钮，则点击按钮后由【添加层次】按钮改为显示输入框
                PaperLevelList[0].levelName = GetDefaultLayerName(new ObservableCollection<PaperLevel>());
                PaperLevelList[0].IsEdit = true;
                PaperLevelList[0].IsFirstAdd = true;
                PaperLevelList[0].IsSelectLeveled = true;
                PaperLevelList[0].IsLoadAdd = false;
                PaperLevelList[0].LevelQuestionInfoVisibility = Visibility.Visible;
                LayerSettingVisibility = Visibility.Visible;
                return;
            }
            // 获取当前选中的的层数
            List<PaperLevel> selectedLevels = PaperLevelList.Where(o => o.IsSelectLeveled).ToList();
            if (selectedLevels.Count > 0)
            {
                // 如果存在，则首先取消当前选中的层，改为未选中
                var position = PaperLevelList.IndexOf(selectedLevels[0]);
                PaperLevelList.Remove(selectedLevels[0]);
                selectedLevels[0].IsSelectLeveled = false;
                selectedLevels[0].LevelQuestionInfoVisibility = Visibility.Collapsed;
                PaperLevelList.Insert(position, selectedLevels[0]);
            }
            // 然后再将层次的编辑标识取消
            foreach (var paperLevel in PaperLevelList)
            {
                paperLevel.LevelQuestionInfoVisibility = Visibility.Collapsed;
                paperLevel.IsEdit = false;
                paperLevel.IsFirstAdd = false;
            }
            // 最后，再添加一个新的层次出来，同时将新添加层次标识为被选中状态
            PaperLevel newPaperLevel = new PaperLevel();
            // Name and order come from the count before adding: with two levels present, the new
            // one takes the third default name and levelOrder "3".
            newPaperLevel.levelName = GetDefaultLayerName(PaperLevelList);
            newPaperLevel.levelOrder = (PaperLevelList.Count + 1).ToString(CultureInfo.InvariantCulture);
            newPaperLevel.IsEdit = true;
            newPaperLevel.IsFirstAdd = true;
            newPaperLevel.IsSelectLeveled = true;
            newPaperLevel.LevelQuestionInfoVisibility = Visibility.Visible;
            newPaperLevel.accuracy = "100";
            newPaperLevel.responseRate = "100";
            newPaperLevel.AccuracyInfo = string.Format(LanguageFactory.LanguageKeys.Paper_SubjectiveQuestionsAllFinished, newPaperLevel.accuracy);

            PaperLevelList.Add(newPaperLevel);

            // The list holds at least the level just added, so the settings panel is made visible.
            if (PaperLevelList.Count > 0)
            {//当前显示的层级大于0个，则让分层设置界面显示
                LayerSettingVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 添加层次按钮能否按下
        /// </summary>
        /// <returns>返回添加层次按钮是否能按下</returns>
        public bool CanAddLayerRelease()
        {
            // Returns false only at five or more levels; a null list is treated as room to add.
            if (PaperLevelList != null && PaperLevelList.Count >= 5)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获得默认的层次名字
        /// </summary>
        public string GetDefaultLayerName(ObservableCollection<PaperLevel> paperLevelList)
        {
            string levelName = string.Empty;

            // The name depends only on how many levels the passed list holds: count 0 gives the
            // first name, count 4 the fifth. At five or more no case matches and levelName keeps
            // its initial value.
            switch ((paperLevelList.Count + 1))
            {
                case 1:
                    levelName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Elementary;
                    break;
                case 2:
                    levelName = LanguageFactory.LanguageKeys.msg_Advanced;
                    break;
                case 3:
                    levelName = LanguageFactory.LanguageKeys.msg_Expansion;
                    break;
                case 4:
                    levelName = LanguageFactory.LanguageKeys.msg_Competition;
                    break;
                case 5:
                    levelName = LanguageFactory.LanguageKeys.msg_Reward;
                    break;
            }

            //要是默认的名字已经有了，则在后面继续加东西
            if (paperLevelList.Any(level => level.levelName.Equals(levelName)))
            {
                levelName += GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_LayerOne");
            }
            return levelName;
        }

        #endregion

        #region 层次设置相关功能

        /// <summary>
        /// 设置层次属性命令
        /// </summary>
        public ICommand SettingLayerCommand { get; set; }

        /// <summary>
        /// 点击了设置按钮
        /// </summary>
        public void SettingLayerInfo()
        {
            // Nothing opens without levels or without a selected level; only the first selected
            // level is configured.
            if (PaperLevelList == null || PaperLevelList.Count <= 0)
            {
                return;
            }
            List<PaperLevel> selectedLevels = PaperLevelList.Where(o => o.IsSelectLeveled).ToList();
            if (!selectedLevels.Any())
            {
                return;
            }
            PaperLevel paperLevel = selectedLevels[0];
            LayerSettingVm = new PaperLayerSettingViewModel();
            // The dialog reports back through this callback, which updates whichever level is
            // selected when it fires rather than the paperLevel captured here.
            LayerSettingVm.OnLayerSettingComplete = OnLayerSettingComplete;
            LayerSettingVm.CurrentHierarchyName = paperLevel.levelName;
            LayerSettingVm.Percent = paperLevel.accuracy;
            // QuestionNum is the count of objective questions in the level, passed alongside the
            // current accuracy as Percent.
            LayerSettingVm.QuestionNum = GetObjectiveQuestionNumber(paperLevel);
            int position = PaperLevelList.IndexOf(paperLevel);
            // BackHierarchyName is the level that follows by list position; the last level has no
            // follower, so it gets an empty string.
            if (position + 1 < PaperLevelList.Count)
            {
                LayerSettingVm.BackHierarchyName = PaperLevelList[position + 1].levelName;
            }
            else
            {
                LayerSettingVm.CurrentHierarchyName = paperLevel.levelName;
                LayerSettingVm.BackHierarchyName = string.Empty;
            }
            var paperLayerSettingView = new RalmeNix.Paper.View.PaperView.PrepareCenter.PaperLayerSetting();
            paperLayerSettingView.Width = (double)450;
            paperLayerSettingView.Height = (double)180;
            paperLayerSettingView.DataContext = LayerSettingVm;
            // The dialog is owned by the window from OwnWindowService when one is set, otherwise
            // by the application's main window, and is opened as a modal dialog.
            AiPopupWin.Show(OwnWindowService != null ? OwnWindowService.GetOwnWindow() : Application.Current.MainWindow,
                            paperLayerSettingView,
                            LanguageFactory.LanguageKeys.msg_SetAdvancingRules,
                            RalmeNix.UIResources.Enums.ModelStatus.ShowModalDialog,true);
        }

        /// <summary>
        /// 获得一个层次所包含的客观题数量
        /// </summary>
        public int GetObjectiveQuestionNumber(PaperLevel paperLevel)
        {
            // Counts per displayed question: single choice, multiple choice, judgement and hotspot
            // count unconditionally; fill-in-the-blank counts only when its auto-mark flag is "1";
            // combination types add nothing themselves but add each qualifying child by the same
            // rules. Example: one single-choice, one blank with flag "0" and a combination with
            // two judgement children give 3.
            if (paperLevel == null || paperLevel.paperChapterList == null || paperLevel.paperChapterList.Count <= 0)
            {
                return 0;
            }
            int objectiveQuestionNum = 0;
            foreach (var paperChapter in paperLevel.paperChapterList)
            {
                if (paperChapter.DisplayQuestions != null && paperChapter.DisplayQuestions.Count > 0)
                {
                    foreach (var question in paperChapter.DisplayQuestions)
                    {
                        if (question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion) ||
                            question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion) ||
                            question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion) ||
                            question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.HOTSPOT))
                        {
                            objectiveQuestionNum++;
                        }
                        else if (question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion)
                            && question.isautomark == "1")
                        {//填空题部分客观
                            objectiveQuestionNum++;
                        }
                        else if (question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.COMBINATION) ||
                                 question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.RECOMBINATION))
                        {
                            // Children are scanned one level deep only; a child that is itself a
                            // combination adds nothing.
                            if (question.childquestionlist != null)
                            {
                                foreach (var childQuestion in question.childquestionlist)
                                {
                                    if (childQuestion.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion) ||
                                        childQuestion.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion) ||
                                        childQuestion.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion) ||
                                        childQuestion.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.HOTSPOT))
                                    {
                                        objectiveQuestionNum++;
                                    }
                                    else if (childQuestion.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion)
                                        && childQuestion.isAutoMark == "1")
                                    {//填空题部分客观
                                        objectiveQuestionNum++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return objectiveQuestionNum;
        }

        /// <summary>
        /// 层次设置完成
        /// </summary>
        public void OnLayerSettingComplete(string percent, string accuracy)
        {
            // Only the accuracy argument is stored, on every level flagged as selected, and each
            // such level's summary text is rebuilt from it.
            if (PaperLevelList == null || PaperLevelList.Count <= 0)
            {
                return;
            }
            foreach (var paperLevel in PaperLevelList)
            {
                if (paperLevel.IsSelectLeveled)
                {
                    paperLevel.accuracy = accuracy;
                    paperLevel.AccuracyInfo = string.Format(LanguageFactory.LanguageKeys.Paper_SubjectiveQuestionsAllFinished, paperLevel.accuracy);
                }
            }
        }

        #endregion

        #region 试题删除相关功能

        /// <summary>
        /// 删除所有试题命令
        /// </summary>
        public ICommand DeleteAllQuestionCommand { get; set; }

        /// <summary>
        /// 删除所有试题
        /// </summary>
        public void DeleteAllQuestion()
        {
            // Returns without prompting when no levels exist or SelectQuestionCount is zero or
            // less.
            if (PaperLevelList == null || PaperLevelList.Count <= 0 || SelectQuestionCount <= 0)
            {
                return;
            }
            MsgResult isOk = MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("Paper_DeleteQuestionSelected"),
                            RalmeNix.UIResources.Enums.MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            // Only a No result stops here; every other result continues to the clearing below.
            if (isOk == MsgResult.No)
            {
                return;
            }
            // Both DisplayQuestions and paperQuestionList are cleared in every chapter of every
            // level, whereas DeleteLevelQuestion touches only DisplayQuestions.
            foreach (var paperLevel in PaperLevelList)
            {
                if (paperLevel.paperChapterList != null)
                {
                    foreach (var paperChapter in paperLevel.paperChapterList)
                    {
                        if (paperChapter.DisplayQuestions != null)
                        {
                            paperChapter.DisplayQuestions.Clear();
                        }
                        if (paperChapter.paperQuestionList != null)
                        {
                            paperChapter.paperQuestionList.Clear();
                        }
                    }
                }
            }
            // Totals are recounted first, then the per-level summary rows, and finally
            // MSG_UNSELECTEDQUESTION is broadcast through the messenger to registered colleagues.
            SetTopQuestionInfo();
            SetSelectLevelInfo();
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_UNSELECTEDQUESTION);
        }

        /// <summary>
        /// 删除层次下面某些试题命令
        /// </summary>
        public ICommand LevelDeleteQuestionCommand { get; set; }

        /// <summary>
        /// 删除层次下的某些试题
        /// </summary>
        public void DeleteLevelQuestion(SelectQuestionInfo selectQuestionInfo)
        {
            if (selectQuestionInfo == null)
            {
                return;
            }
            // The row's PaperLevelId holds the levelOrder it was built from in SetSelectLevelInfo,
            // so the level is found by that string; if several levels share it, the first one is
            // used.
            List<PaperLevel> resultPaperlevels = PaperLevelList.Where(o => o.levelOrder == selectQuestionInfo.PaperLevelId).ToList();
            if (!resultPaperlevels.Any())
            {
                return;
            }
            string tip = "";
            // A placeholder level contributes no name to the prompt, so tip stays empty.
            if (!resultPaperlevels[0].IsLoadAdd)
            {
                tip = "“" + resultPaperlevels[0].levelName + "”" + LanguageFactory.LanguageKeys.Paper_Layer2;//层2
            }
            // The user is asked to confirm in every language before any question is removed; an
            // OkCancel box answers OK or Cancel (Close when it could not be shown).
            MsgResult isOk = MsgBoxService.ShowMsg(
                String.Format(LanguageFactory.LanguageKeys.Paper_DeleteThoseQuestions,
                              tip, selectQuestionInfo.QuestionTypeName),
                RalmeNix.UIResources.Enums.MsgButton.OkCancel,
                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            if (isOk != MsgResult.OK)
            {
                return;
            }
            var paperLevel = resultPaperlevels[0];
            if (paperLevel == null)
            {
                return;
            }
            // Matches are gathered into a separate collection first, because removing from
            // DisplayQuestions while enumerating it would make the enumeration throw.
            var resultQuestions = new ObservableCollection<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>();
            if (paperLevel.paperChapterList == null || paperLevel.paperChapterList.Count <= 0)
            {
                return;
            }
            foreach (var paperChapter in paperLevel.paperChapterList)
            {
                if (paperChapter.DisplayQuestions != null && paperChapter.DisplayQuestions.Count > 0)
                {
                    foreach (var question in paperChapter.DisplayQuestions)
                    {
                        // The "All" id comes from the total row built in SetSelectLevelInfo and
                        // selects every question in the level; any other id is compared with
                        // typelevel.
                        if (selectQuestionInfo.QuestionTypeId == "All")
                        {
                            resultQuestions.Add(question);
                        }
                        else if (question.typelevel == selectQuestionInfo.QuestionTypeId)
                        {
                            resultQuestions.Add(question);
                        }
                    }
                }
            }
            // Each match is removed from every chapter of the level; removing it from a chapter
            // that does not hold it leaves that chapter unchanged.
            foreach (var question in resultQuestions)
            {
                foreach (var paperChapter in paperLevel.paperChapterList)
                {
                    if (paperChapter.DisplayQuestions != null && paperChapter.DisplayQuestions.Count > 0)
                    {
                        paperChapter.DisplayQuestions.Remove(question);
                    }
                }
            }
            SetTopQuestionInfo();
            SetSelectLevelInfo();
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_UNSELECTEDQUESTION);
        }

        #endregion

        #region 左侧已累积试题info的逻辑代码

        /// <summary>
        /// 设置头部己累积试题信息
        /// </summary>
        public void SetTopQuestionInfo()
        {
            // With no levels it returns without resetting the totals. Otherwise each displayed
            // question is counted once and its defaultscore added; for example questions worth 2.5
            // and 5 give a count of 2 and a score of 7.5.
            if (PaperLevelList == null || PaperLevelList.Count <= 0)
            {
                return;
            }
            int questionNum = 0;
            double scores = 0;
            foreach (var paperLevel in PaperLevelList)
            {
                if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                {
                    foreach (var paperChapter in paperLevel.paperChapterList)
                    {
                        foreach (var question in paperChapter.DisplayQuestions)
                        {
                            questionNum++;
                            scores += question.defaultscore;
                        }
                    }
                }
            }
            SelectQuestionCount = questionNum;
            SelectQuestionScore = scores;
        }

        /// <summary>
        /// 设置层次的已累积试题信息
        /// </summary>
        public void SetSelectLevelInfo()
        {
            // Summary rows are rebuilt only for selected levels that have chapters; unselected
            // levels keep their previous rows.
            if (PaperLevelList == null || PaperLevelList.Count <= 0)
            {
                return;
            }
            // The buffer is created once outside the level loop, so when more than one level is
            // selected, later levels also include the earlier levels' questions.
            ObservableCollection<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> questionsTemporary =
                new ObservableCollection<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>();
            foreach (var paperLevel in PaperLevelList)
            {
                if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0 &&
                    paperLevel.IsSelectLeveled)
                {
                    if (paperLevel.SelectQuestionInfoList == null)
                    {
                        paperLevel.SelectQuestionInfoList = new ObservableCollection<SelectQuestionInfo>();
                    }
                    // Cleared before refilling, so repeated calls do not duplicate rows.
                    paperLevel.SelectQuestionInfoList.Clear();
                    foreach (var paperChapter in paperLevel.paperChapterList)
                    {
                        // A chapter with no displayed questions makes the whole method return
                        // here, leaving this level's rows just cleared and without a total row.
                        if (paperChapter.DisplayQuestions == null || paperChapter.DisplayQuestions.Count <= 0)
                        {
                            return;
                        }
                        foreach (var question in paperChapter.DisplayQuestions)
                        {
                            questionsTemporary.Add(question);
                        }
                    }
                    // Questions are grouped by typelevel; the Select step passes each item through
                    // unchanged.
                    var resultGroups = questionsTemporary.Select(a => a).GroupBy(a => a.typelevel).ToArray();
                    int tempQuestionNum = 0;
                    double tempScores = 0;
                    foreach (var resultGroup in resultGroups)
                    {
                        if (resultGroup != null)
                        {
                            // Each group's key is looked up in the QUESTION_TYPE_LEVEL dictionary;
                            // a group with no entry gets no row and is left out of the level
                            // totals below.
                            var dictInfos =
                                BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().
                                GetAllDictionary().Where(
                                    o =>
                                    o.dictTypeId == "QUESTION_TYPE_LEVEL" &&
                                    o.dictValue == resultGroup.Key).ToList();
                            if (dictInfos.Count > 0)
                            {
                                // The buffer is filtered again for this type instead of using the
                                // group itself, which yields the same questions.
                                var questionsOfthisType =
                                    questionsTemporary.Where(o => o.typelevel == resultGroup.Key).ToList();
                                double tempScore2 = 0;
                                foreach (var t in questionsOfthisType)
                                {
                                    tempScore2 +=t.defaultscore;
                                }
                                SelectQuestionInfo selectQuestionInfo =
                                    new SelectQuestionInfo();
                                selectQuestionInfo.PaperLevelId = paperLevel.levelOrder;
                                selectQuestionInfo.QuestionTypeId = resultGroup.Key;
                                selectQuestionInfo.QuestionTypeName = dictInfos[0].dictName;
                                selectQuestionInfo.QuestionNum = questionsOfthisType.Count();
                                selectQuestionInfo.QuestionScores = tempScore2;
                                
                                tempQuestionNum += selectQuestionInfo.QuestionNum;
                                tempScores += selectQuestionInfo.QuestionScores;

                                paperLevel.SelectQuestionInfoList.Add(selectQuestionInfo);
                            }
                        }
                    }
                    // The total row, id "All", is appended last and is what DeleteLevelQuestion
                    // treats as every question. Example: three single-choice questions at 2 points
                    // and one blank at 4 give rows 3/6, 1/4 and a total of 4/10.
                    SelectQuestionInfo selectQuestionInfoTemp = new SelectQuestionInfo();
                    selectQuestionInfoTemp.PaperLevelId = paperLevel.levelOrder;
                    selectQuestionInfoTemp.QuestionTypeId = "All";
                    selectQuestionInfoTemp.QuestionTypeName = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Total");
                    selectQuestionInfoTemp.QuestionNum = tempQuestionNum;
                    selectQuestionInfoTemp.QuestionScores = tempScores;
                    paperLevel.SelectQuestionInfoList.Add(selectQuestionInfoTemp);
                }
            }
        }

        #endregion

        #endregion
    }
}
