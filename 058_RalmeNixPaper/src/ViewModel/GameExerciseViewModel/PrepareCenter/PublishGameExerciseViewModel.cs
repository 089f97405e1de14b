/*
 * Edits, saves, previews, releases and cross-references one game exercise: a paper whose levels
 * carry questions, tied to a game template. SetResourceInfo loads a stored paper into Paper and a
 * separate snapshot into OldPaper. Otherwise it only gives a new paper its default title.
 * InitNewGameExerciseInfo or InitModifyGameExerciseInfo then copy the caller's PaperLevelList into
 * Paper and gather the questions into LevelQuestions. SetSelectQuestionInfo and SetLevelInfo
 * derive the counts, score totals and per-type score rows. Save, save-as, preview, release and
 * closing all route through SavePaper, which adds or modifies the record on the server and writes
 * the returned ids back. After a save or save-as it reloads the record through
 * RefreshGameExerciseInfo and ModifyGameExercise, which also rebuilds OldPaper for the next edit
 * check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.CommonUIControl.ReleaseControl;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.Core;
using RalmeNix.CustomControls.SaveAs;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.JsonModel.Game.PublishGame;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Paper.AddMyPaper;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Paper.ModifyPaper;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.PublicBaseClass;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.Function;
using RalmeNix.Paper.ResourceConvert;
using RalmeNix.Paper.Service;

using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.Resource;

using MelroRex.LaunchUtils;

using RalmeNix.UIResources.Enums;
using RalmeNix.Paper.View.GameExerciseView.PrepareCenter;
using AddinService.Enum.ResourceFlow;
using RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter;

using LanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using PaperLanguageFactory = RalmeNix.Paper.Language.LanguageFactory;
using PaperLevel = RalmeNix.JsonModel.Paper.PaperLevel;
using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService;

namespace RalmeNix.Paper.ViewModel.GameExerciseViewModel.PrepareCenter
{
    /// <summary>
    /// Keeps the edited paper (Paper) next to the state last read from the server (OldPaper);
    /// comparing the two decides whether preview, release and closing need a save, and IsEditScore
    /// adds score-only changes to that decision for a plain Save.
    /// </summary>
    public class PublishGameExerciseViewModel : ViewModelBase, IResourceViewModel
    {
        /// <summary>
        /// 是否编辑过分值
        /// </summary>
        private bool IsEditScore = false;
        /// <summary>
        /// 自定义试题类型和分值列表
        /// </summary>
        private ObservableCollection<ModifyQuestionScoreInfo> _questionList;
        /// <summary>
        /// One row per question type present in Paper.LevelQuestions, rebuilt by
        /// SetSelectQuestionInfo; the QuestionDefaultScore strings in these rows are what
        /// ModifyQuestionsScore copies back onto the questions.
        /// </summary>
        public ObservableCollection<ModifyQuestionScoreInfo> QuestionList
        {
            get { return _questionList; }
            set
            {
                if (_questionList != value)
                {
                    _questionList = value;
                    RaisePropertyChanged("QuestionList");
                }
            }
        }

        /// <summary>
        /// 练习实体
        /// </summary>
        private PaperModel _paper;

        /// <summary>
        /// Most methods here read members of Paper without a null check, so a paper must be
        /// assigned (by InitNewGameExercise, SetResourceInfo or the caller) before they run.
        /// </summary>
        public PaperModel Paper
        {
            get { return _paper; }
            set
            {
                if (_paper != value)
                {
                    _paper = value;
                    RaisePropertyChanged("Paper");
                }
            }
        }

        /// <summary>
        /// 练习Id
        /// </summary>
        public string PaperId { get; set; }

        /// <summary>
        /// 练习的code
        /// </summary>
        public string PaperCode { get; set; }

        /// <summary>
        /// 试卷当前选中的层级对象
        /// </summary>
        public PaperLevel SelectPaperLevel { get; set; }

        /// <summary>
        /// 当前试题是否编辑中
        /// </summary>
        private bool _isNowQuestionEdit;

        public bool IsNowQuestionEdit
        {
            get { return this._isNowQuestionEdit; }
            set
            {
                if (this._isNowQuestionEdit != value)
                {
                    this._isNowQuestionEdit = value;
                    RaisePropertyChanged("IsNowQuestionEdit");
                }
            }
        }

        /// <summary>
        /// 主界面资源
        /// </summary>
        public ResourceInfo _resourceInfo { get; set; }

        /// <summary>
        /// 修改之前试卷
        /// </summary>
        public PaperModel OldPaper { get; set; }


        public Action GameTemplateScrollToLeftEnd { get; set; }

        /// <summary>
        /// 属性设置列表
        /// </summary>
        private ObservableCollection<PropertyInfoModel> _propertyInfoList;

        /// <summary>
        /// Built on first read from the add-in context's teacher defaults, without a change notice;
        /// SetResourceInfo fills the backing field from the loaded paper instead, so in that case
        /// this getter returns the paper's own factors.
        /// </summary>
        public ObservableCollection<PropertyInfoModel> PropertyInfoList
        {
            get
            {
                if (_propertyInfoList != null) { return _propertyInfoList; }
                _propertyInfoList = new ObservableCollection<PropertyInfoModel>();
                ResourcePropertyControl.GenerateTeacherActionsItemSource(ContextService.AddInDataCtx, ref _propertyInfoList);
                return _propertyInfoList;
            }
            set
            {
                if (_propertyInfoList != value)
                {
                    _propertyInfoList = value;
                    RaisePropertyChanged("PropertyInfoList");
                }
            }
        }

        /// <summary>
        /// 学习层级集合
        /// </summary>
        private ObservableCollection<PaperLevel> _paperLevelList;

        /// <summary>
        /// Levels, with their chapters and displayed questions, that the two Init methods copy into
        /// Paper; the copies, not these objects, are what later counts and saves use.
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

        /// <summary>
        /// 选中的游戏练习的模板
        /// </summary>
        private GetGameTemplateRsp.GameTemplate _selectgameTemplateInfo;

        /// <summary>
        /// The Init methods assign this to Paper.gameTemplate, and SavePaper and
        /// PreviewGameTemplate read templateId and templatePath from there, so it has to be set
        /// before an Init call.
        /// </summary>
        public GetGameTemplateRsp.GameTemplate SelectGameTemplateInfo
        {
            get { return _selectgameTemplateInfo; }
            set
            {
                if (_selectgameTemplateInfo != value)
                {
                    _selectgameTemplateInfo = value;
                    RaisePropertyChanged("SelectGameTemplateInfo");
                }
            }
        }

        private Visibility _referenceVisibility = Visibility.Collapsed;
        /// <summary>
        /// Set to Visible by SetResourceInfo when the player already has a cross-reference window
        /// open; the setter raises its notice even when the value is unchanged.
        /// </summary>
        public Visibility ReferenceVisibility
        {
            get { return _referenceVisibility; }
            set
            {
                _referenceVisibility = value;
                this.RaisePropertyChanged("ReferenceVisibility");
            }
        }

        private Thickness _paperLayerBorderThickness = new Thickness(0, 0, 0, 0);
        /// <summary>
        /// Written only by SetLevelInfo, together with PaperLayerMargin, according to the number of
        /// levels.
        /// </summary>
        public Thickness PaperLayerBorderThickness
        {
            get { return _paperLayerBorderThickness; }
            set
            {
                _paperLayerBorderThickness = value;
                this.RaisePropertyChanged("PaperLayerBorderThickness");
            }
        }

        private Thickness _paperLayerMargin = new Thickness(0, 0, 0, 0);
        public Thickness PaperLayerMargin
        {
            get { return _paperLayerMargin; }
            set
            {
                _paperLayerMargin = value;
                this.RaisePropertyChanged("PaperLayerMargin");
            }
        }

        /// <summary>
        ///选了几题
        /// </summary>
        private int _selectQuestionCount;

        /// <summary>
        /// Number of questions in Paper.LevelQuestions across all levels, as counted by
        /// SetSelectQuestionInfo.
        /// </summary>
        public int SelectQuestionCount
        {
            get { return _selectQuestionCount; }
            set
            {
                if (_selectQuestionCount != value)
                {
                    _selectQuestionCount = value;
                    RaisePropertyChanged("SelectQuestionCount");
                }
            }
        }

        /// <summary>
        /// 分值总量
        /// </summary>
        private double _selectQuestionScoreCount;

        /// <summary>
        /// Sum of defaultscore over Paper.LevelQuestions; it follows score edits only after
        /// ModifyQuestionsScore has written them onto the questions and recounted.
        /// </summary>
        public double SelectQuestionScoreCount
        {
            get { return _selectQuestionScoreCount; }
            set
            {
                if (_selectQuestionScoreCount != value)
                {
                    _selectQuestionScoreCount = value;
                    RaisePropertyChanged("SelectQuestionScoreCount");
                }
            }
        }
        /// <summary>
        ///试题类型和数量
        /// </summary>
        private string _selectQuestionInfo;

        /// <summary>
        /// Per-type summary text built from one formatted fragment per known question type, in the
        /// order the types first appear in LevelQuestions.
        /// </summary>
        public string SelectQuestionInfo
        {
            get { return _selectQuestionInfo; }
            set
            {
                if (_selectQuestionInfo != value)
                {
                    _selectQuestionInfo = value;
                    RaisePropertyChanged("SelectQuestionInfo");
                }
            }
        }

        /// <summary>
        /// Game id the preview player opens: the id returned by a preview save, or the paper's own
        /// id when PreviewGameTemplate finds nothing changed.
        /// </summary>
        private string tempGameId { get; set; }

        /// <summary>
        /// Paper id paired with tempGameId for the preview player, filled at the same two points.
        /// </summary>
        private string tempPaperId { get; set; }

        /// <summary>
        /// Receives, after each modify-branch save (preview included), a list of paperId, gameId,
        /// template path and title in that order.
        /// </summary>
        public System.Action<List<string>> OnSavercompleteAction;

        /// <summary>
        /// Called with the new title once a save-as has gone through, after the share range has
        /// been updated.
        /// </summary>
        public Action<string> GameExerciseSaveAsComplete;

        /// <summary>
        /// Maximum name length given to both save-as dialogs.
        /// </summary>
        const int DefaultMaxLength = 50;

        public ICommand SaveCommand { get; set; }
        public ICommand SaveAsCommand { get; set; }
        public ICommand ReleasePaperCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        public ICommand PreviewGameExercise { get; set; }
        public ICommand ReferenceCommand { get; set; }

        /// <summary>
        /// Save and save-as are gated by CanSaveExecute and CanSaveAsExecute; preview, release and
        /// reference carry no can-execute check and decide inside their handlers.
        /// </summary>
        public PublishGameExerciseViewModel()
            : base()
        {
            SaveCommand = new RelayCommand(SaveGameExercise, CanSaveExecute);
            SaveAsCommand = new RelayCommand(SaveAsGameExercise, CanSaveAsExecute);
            PreviewGameExercise = new RelayCommand(PreviewGameTemplate);
            ReleasePaperCommand = new RelayCommand(Release);
            ReferenceCommand = new RelayCommand(Reference);
        }

        /// <summary>
        /// 新建游戏练习初始化
        /// </summary>
        public void InitNewGameExercise()
        {
            // A paper is created only if none exists yet; its id, code and template then come from
            // the caller, and the creator becomes the logged-in account when the context has one,
            // which CanSaveExecute later compares.
            if (this.Paper == null)
            { this.Paper = new PaperModel(); }
            this.Paper.paperId = PaperId;
            this.Paper.paperCode = PaperCode;
            this.Paper.gameTemplate = SelectGameTemplateInfo;
            var context = ContextService.AddInDataCtx;
            if (context != null && context.CurrentLoginUser != null && context.CurrentLoginUser.UserInfo != null)
            {
                this.Paper.createUser = context.CurrentLoginUser.UserInfo.userAccount;
            }
            //构建结构为页面显示
            this.Paper.LevelQuestions = new ObservableCollection<Question>();
            // Levels are rebuilt as new objects that keep only the first chapter's name, number
            // and score, with no questions on it; every question from all chapters of a level goes
            // into the flat LevelQuestions list. Example: a level whose chapters hold 2 and 3
            // questions yields one chapter and 5 entries in LevelQuestions.
            this.Paper.paperLevelList = new ObservableCollection<PaperLevel>();

            if (PaperLevelList != null && PaperLevelList.Count > 0)
            {
                foreach (PaperLevel paperLevel in PaperLevelList)
                {
                    PaperLevel newPaperLevel = new PaperLevel();
                    newPaperLevel.accuracy = paperLevel.accuracy;
                    newPaperLevel.levelOrder = paperLevel.levelOrder;
                    newPaperLevel.levelName = paperLevel.levelName;
                    newPaperLevel.responseRate = paperLevel.responseRate;
                    newPaperLevel.IsEdit = paperLevel.IsEdit;
                    newPaperLevel.IsFirstAdd = paperLevel.IsFirstAdd;
                    newPaperLevel.IsLoadAdd = paperLevel.IsLoadAdd;
                    newPaperLevel.IsSelectLeveled = paperLevel.IsSelectLeveled;
                    newPaperLevel.paperChapterList = new List<PaperChapter>();
                    this.Paper.paperLevelList.Add(newPaperLevel);
                    // A level without chapters is still added, but contributes no questions and
                    // keeps an empty chapter list.
                    if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                    {
                        PaperChapter paperChapter = new PaperChapter();
                        paperChapter.partName = paperLevel.paperChapterList[0].partName;
                        paperChapter.partNo = paperLevel.paperChapterList[0].partNo;
                        paperChapter.partScore = paperLevel.paperChapterList[0].partScore;
                        newPaperLevel.paperChapterList.Add(paperChapter);
                        foreach (PaperChapter item in paperLevel.paperChapterList)
                        {
                            if (item.DisplayQuestions != null && item.DisplayQuestions.Count > 0)
                            {
                                foreach (Question question in item.DisplayQuestions)
                                {
                                    this.Paper.LevelQuestions.Add(question);
                                }
                            }
                        }
                    }
                }
            }

            // The first copied level becomes the selected one whenever at least one level was
            // copied.
            if (this.Paper.paperLevelList != null && this.Paper.paperLevelList.Count > 0)
            {
                SelectPaperLevel = this.Paper.paperLevelList[0];
            }
            // Totals and level counts read LevelQuestions, so they must run after the copy above;
            // the page-complete message is broadcast last, once the counts are in place.
            SetSelectQuestionInfo();
            SetLevelInfo();
            PaperQuestionPageComplete();
        }

        /// <summary>
        /// Copies each row's typed score onto every question of that type, then rebuilds the rows.
        /// It needs QuestionList from an earlier SetSelectQuestionInfo whenever LevelQuestions is
        /// not empty.
        /// </summary>
        internal void ModifyQuestionsScore()
        {
            // With no questions nothing is compared, but the rows and totals are still rebuilt
            // below.
            if (this.Paper.LevelQuestions != null && this.Paper.LevelQuestions.Count > 0)
            {
                foreach (var question in this.Paper.LevelQuestions)
                {
                    foreach (var originaQuestion in QuestionList)
                    {
                        // A question is matched to a row by its typelevel text, the same key
                        // SetSelectQuestionInfo grouped the rows by.
                        if (question.typelevel == originaQuestion.QuestionId)
                        {
                            // Scores are compared as text. A question at 2 beside a row holding
                            // "2" is left alone, while a row holding "3" sets 3.0 and marks
                            // IsEditScore. That flag lets a plain Save go through even when
                            // IsPaperEdit sees no other change.
                            if (question.defaultscore.ToString().CompareTo(originaQuestion.QuestionDefaultScore) != 0)
                            {
                                question.defaultscore = Convert.ToDouble(originaQuestion.QuestionDefaultScore);
                                IsEditScore = true;
                            }
                        }
                    }
                }
            }
            // This rebuilds QuestionList, keeping the entries just typed, and recounts the totals.
            SetSelectQuestionInfo();
        }
        /// <summary>
        /// 修改试卷初始化
        /// </summary>
        public void InitModifyGameExerciseInfo()
        {
            // Expects Paper already loaded, as SetResourceInfo does; ids and creator stay, while
            // template, levels and questions are replaced by copies built from PaperLevelList
            // exactly as in InitNewGameExercise.
            this.Paper.gameTemplate = SelectGameTemplateInfo;
            //构建结构为页面显示
            this.Paper.LevelQuestions = new ObservableCollection<Question>();
            this.Paper.paperLevelList = new ObservableCollection<PaperLevel>();

            if (PaperLevelList != null && PaperLevelList.Count > 0)
            {
                foreach (PaperLevel paperLevel in PaperLevelList)
                {
                    PaperLevel newPaperLevel = new PaperLevel();
                    newPaperLevel.accuracy = paperLevel.accuracy;
                    newPaperLevel.levelOrder = paperLevel.levelOrder;
                    newPaperLevel.levelName = paperLevel.levelName;
                    newPaperLevel.responseRate = paperLevel.responseRate;
                    newPaperLevel.IsEdit = paperLevel.IsEdit;
                    newPaperLevel.IsFirstAdd = paperLevel.IsFirstAdd;
                    newPaperLevel.IsLoadAdd = paperLevel.IsLoadAdd;
                    newPaperLevel.IsSelectLeveled = paperLevel.IsSelectLeveled;
                    newPaperLevel.paperChapterList = new List<PaperChapter>();
                    this.Paper.paperLevelList.Add(newPaperLevel);
                    if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                    {
                        PaperChapter paperChapter = new PaperChapter();
                        paperChapter.partName = paperLevel.paperChapterList[0].partName;
                        paperChapter.partNo = paperLevel.paperChapterList[0].partNo;
                        paperChapter.partScore = paperLevel.paperChapterList[0].partScore;
                        newPaperLevel.paperChapterList.Add(paperChapter);
                        foreach (PaperChapter item in paperLevel.paperChapterList)
                        {
                            if (item.DisplayQuestions != null && item.DisplayQuestions.Count > 0)
                            {
                                foreach (Question question in item.DisplayQuestions)
                                {
                                    this.Paper.LevelQuestions.Add(question);
                                }
                            }
                        }
                    }
                }
            }
            // A display list is created only when a copied level has IsSelectLeveled and none
            // exists yet; it is then emptied, so the page starts without displayed questions.
            if (this.Paper.paperLevelList.ToList().Where(o => o.IsSelectLeveled).ToList().ToList().Any() && this.Paper.DisplayQuestions==null)
            {
                this.Paper.DisplayQuestions = new ObservableCollection<Question>();
            }
            this.Paper.DisplayQuestions.Clear();
            // Unlike InitNewGameExercise, the page-complete message goes out here before the
            // counts are recomputed.
            PaperQuestionPageComplete();

            SetSelectQuestionInfo();
            SetLevelInfo();
        }
        /// <summary>
        ///设置选中的统计信息
        /// </summary>
        public void SetSelectQuestionInfo()
        {
            // Recomputes count, score total, type rows and summary from LevelQuestions. Example:
            // two single-choice questions scored 2 each and one gap-filling question scored 1 give
            // a count of 3, a total of 5, and rows for types "1" and "4".
            List<Question> resultNumbers = new List<Question>();
            SelectQuestionCount = 0;
            SelectQuestionScoreCount = 0;
            SelectQuestionInfo = "";
            double scoreCount = 0;
            if (this.Paper.LevelQuestions != null && this.Paper.LevelQuestions.Count > 0)
            {
                foreach (Question question in this.Paper.LevelQuestions)
                {
                    resultNumbers.Add(question);
                    scoreCount += question.defaultscore;
                }
            }
            SelectQuestionCount = resultNumbers.Count;
            SelectQuestionScoreCount = scoreCount;

            //按分类分类
            var typelevelGroups = resultNumbers.Select(a => a).GroupBy(a => a.typelevel).ToArray();

            // A score typed for a type stays on its rebuilt row, so a later pass does not put it
            // back to the default.
            var typedScores = QuestionList == null ? new Dictionary<string, string>() : QuestionList.ToDictionary(o => o.QuestionId, o => o.QuestionDefaultScore);
            // The existing collection is cleared in place, so bindings keep the same instance;
            // typedScores has already been read from it, so the clear loses no typed value.
            if (QuestionList == null)
            {
                QuestionList = new ObservableCollection<ModifyQuestionScoreInfo>();
            }
            else
            {
                QuestionList.Clear();
            }
            // GroupBy keeps the order in which each type first appears, and that order sets both
            // the row order and the summary order.
            foreach (var item in typelevelGroups)
            {
                if (item == null) continue;
                // The dictionary is searched per group for a QUESTION_TYPE_LEVEL entry with the
                // group's value; a type without such an entry gets neither a row nor summary text,
                // though its questions still count in the totals above.
                List<DictInfo> dictInfos = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "QUESTION_TYPE_LEVEL" && o.dictValue == item.Key).ToList();
                if (dictInfos.Count > 0)
                {
                    ModifyQuestionScoreInfo modifyQuestionScoreInfo = new ModifyQuestionScoreInfo();
                    // Each known type gets a fixed default score, unless a score was typed for it
                    // before. A dictionary value not handled here still adds summary text but no
                    // score row.
                    switch (dictInfos[0].dictValue)
                    {
                        case "1":
                            modifyQuestionScoreInfo.QuestionName = LanguageFactory.GetStringByKey("GlobalLanguage_SingleOption");
                            modifyQuestionScoreInfo.QuestionId = "1";
                            modifyQuestionScoreInfo.QuestionOtherName = LanguageFactory.GetStringByKey("GlobalLanguage_Question1");
                            modifyQuestionScoreInfo.QuestionDefaultScore = "2";
                            QuestionList.Add(modifyQuestionScoreInfo);
                            break;
                        case "2":
                            modifyQuestionScoreInfo.QuestionName = LanguageFactory.GetStringByKey("GlobalLanguage_MultiOption");
                            modifyQuestionScoreInfo.QuestionId = "2";
                            modifyQuestionScoreInfo.QuestionOtherName = LanguageFactory.GetStringByKey("GlobalLanguage_Question1");
                            modifyQuestionScoreInfo.QuestionDefaultScore = "2";
                            QuestionList.Add(modifyQuestionScoreInfo);
                            break;
                        case "3":
                            modifyQuestionScoreInfo.QuestionName = LanguageFactory.GetStringByKey("GlobalLanguage_JudgeQuestion");
                            modifyQuestionScoreInfo.QuestionId = "3";
                            modifyQuestionScoreInfo.QuestionOtherName = LanguageFactory.GetStringByKey("GlobalLanguage_Question1");
                            modifyQuestionScoreInfo.QuestionDefaultScore = "2";
                            QuestionList.Add(modifyQuestionScoreInfo);
                            break;
                        case "4":
                            modifyQuestionScoreInfo.QuestionName = LanguageFactory.GetStringByKey("GlobalLanguage_GapFilling");
                            modifyQuestionScoreInfo.QuestionId = "4";
                            modifyQuestionScoreInfo.QuestionOtherName = LanguageFactory.GetStringByKey("GlobalLanguage_Null");
                            modifyQuestionScoreInfo.QuestionDefaultScore = "1";
                            QuestionList.Add(modifyQuestionScoreInfo);
                            break;
                        case "5":
                            modifyQuestionScoreInfo.QuestionName = LanguageFactory.GetStringByKey("GlobalLanguage_AnalyseQuestion");
                            modifyQuestionScoreInfo.QuestionId = "5";
                            modifyQuestionScoreInfo.QuestionOtherName = LanguageFactory.GetStringByKey("GlobalLanguage_Question1");
                            modifyQuestionScoreInfo.QuestionDefaultScore = "5";
                            QuestionList.Add(modifyQuestionScoreInfo);
                            break;
                        case "8":
                            modifyQuestionScoreInfo.QuestionName = LanguageFactory.GetStringByKey("GlobalLanguage_ConnectionProblem");
                            modifyQuestionScoreInfo.QuestionId = "8";
                            modifyQuestionScoreInfo.QuestionOtherName = LanguageFactory.GetStringByKey("GlobalLanguage_Question1");
                            modifyQuestionScoreInfo.QuestionDefaultScore = "5";
                            QuestionList.Add(modifyQuestionScoreInfo);
                            break;
                        case "9":
                            modifyQuestionScoreInfo.QuestionName = LanguageFactory.GetStringByKey("GlobalLanguage_ListenAndRepeat");
                            modifyQuestionScoreInfo.QuestionId = "9";
                            modifyQuestionScoreInfo.QuestionOtherName = LanguageFactory.GetStringByKey("GlobalLanguage_Question1");
                            modifyQuestionScoreInfo.QuestionDefaultScore = "2";
                            QuestionList.Add(modifyQuestionScoreInfo);
                            break;
                    }
                    // A score typed earlier for this type replaces the default just set, so
                    // rebuilding the rows never resets a score the user entered.
                    if (typedScores.ContainsKey(item.Key))
                        modifyQuestionScoreInfo.QuestionDefaultScore = typedScores[item.Key];

                    // Questions of this type are counted again from resultNumbers, which gives the
                    // same number as the group itself.
                    List<Question> cutLiWenResult = resultNumbers.Where(o => o.typelevel == item.Key).ToList();
                    // The localized format takes the type's dictionary name and its count, and six
                    // spaces separate one fragment from the next; SelectQuestionInfo was reset to
                    // empty above, so fragments never pile up across calls.
                    SelectQuestionInfo += string.Format(PaperLanguageFactory.LanguageKeys.Paper_TotalQuestion + "      ", dictInfos[0].dictName, cutLiWenResult.Count());
                }
            }
        }

        /// <summary>
        ///设置层级统计信息
        /// </summary>
        public void SetLevelInfo()
        {
            // Nothing is written when there is no paper or no level.
            if (this.Paper == null || this.Paper.paperLevelList == null || this.Paper.paperLevelList.Count <= 0) return;

            foreach (var item in this.Paper.paperLevelList)
            {
                // Each level first gets a count of zero and its accuracy text, so a paper without
                // questions still shows both.
                item.SelectQuestionNumber = string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_Question1s"), 0);
                item.AccuracyInfo = string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_AccuracyOfObjective"), item.accuracy);

                if (this.Paper.LevelQuestions != null && this.Paper.LevelQuestions.Count > 0)
                {
                    // A level's count is the number of questions whose LevelId equals its
                    // levelOrder. Example: levels with order 1 and 2 and questions with LevelId 1,
                    // 1, 2 show 2 and 1.
                    var levelQuestions = this.Paper.LevelQuestions.Where(o => o.LevelId == item.levelOrder).ToList();
                    item.SelectQuestionNumber = string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_Question1s"), levelQuestions.Count);
                    item.AccuracyInfo = string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_AccuracyOfObjective"), item.accuracy);
                }
            }

            // Border and margin start at none and switch to a top and right border pulled up one
            // unit for more than one level, or for a single level not flagged IsLoadAdd.
            PaperLayerBorderThickness = new Thickness(0, 0, 0, 0);
            PaperLayerMargin = new Thickness(0, 0, 0, 0);
            if (this.Paper.paperLevelList.Count > 1)
            {
                PaperLayerBorderThickness = new Thickness(0, 1, 1, 0);
                PaperLayerMargin = new Thickness(0, -1, 0, 0);
            }
            // ModifyGameExercise and SetResourceInfo flag a lone loaded level IsLoadAdd, so a
            // stored single-level paper keeps no border here, while a lone level still being set
            // up does get one.
            if (this.Paper.paperLevelList.Count == 1 && this.Paper.paperLevelList[0].IsLoadAdd == false)
            {
                PaperLayerBorderThickness = new Thickness(0, 1, 1, 0);
                PaperLayerMargin = new Thickness(0, -1, 0, 0);
            }
        }

        /// <summary>
        /// 修改游戏练习数据设置
        /// </summary>
        /// <param name="resp"></param>
        public void ModifyGameExercise(GetPaperInfoResp resp)
        {
            // Applies a server read after a save. Only paper id, code and game id are copied into
            // the edited paper, but OldPaper is rebuilt from the record, so later edit checks
            // compare against what the server now holds. A missing or empty response changes
            // nothing.
            if (resp == null || resp.paperList == null || resp.paperList.Count <= 0) return;

            this.Paper.paperId = resp.paperList[0].paperId;
            this.Paper.paperCode = resp.paperList[0].paperCode;
            this.Paper.gameId = resp.paperList[0].gameId;
            OldPaper = PublishPaperViewConverter.ConvertAddModifyPaper(resp.paperList[0], true);


            // Paper must have at least one level here; the first one becomes selected again.
            SelectPaperLevel = this.Paper.paperLevelList[0];

            // More than one level shows the layer settings; a single level is marked selected and
            // loaded and its per-level question info is hidden.
            if (this.Paper.paperLevelList.Count > 1)
            {
                this.Paper.LayerSettingVisibility = Visibility.Visible;
            }
            else
            {
                this.Paper.paperLevelList[0].LevelQuestionInfoVisibility = Visibility.Collapsed;
                this.Paper.paperLevelList[0].IsSelectLeveled = true;
                this.Paper.paperLevelList[0].IsFirstAdd = true;
                this.Paper.paperLevelList[0].IsLoadAdd = true;
            }
            // Counts are recomputed because ModifyQuestionsScore or the save may have changed
            // scores.
            SetSelectQuestionInfo();
            SetLevelInfo();
        }

        /// <summary>
        /// Broadcasts that the question page is complete to the other colleagues of the messenger;
        /// both Init methods call it.
        /// </summary>
        public void PaperQuestionPageComplete()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_PAPERQUERYPAGECOMPLETE);
        }

        /// <summary>
        /// 保存游戏练习
        /// </summary>
        public void SaveGameExercise()
        {
            // A question still in edit state blocks the save, so unfinished question edits are
            // never sent.
            if (PaperEditValidate.IsQuestionEditStats(this.Paper))
            {
                MsgBoxService.MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_SaveQuestionBeingEdited, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            //保存
            SavePaper(SaveTypeEnum.Save);
        }

        /// <summary>
        /// 是否允许保存
        /// </summary>
        /// <returns></returns>
        public bool CanSaveExecute()
        {
            // Save is disabled only when the paper already has an id and its creator differs from
            // the logged-in account, ignoring case. Example: creator "ab" and account "AB" may
            // save, creator "ab" and account "cd" may not; a new paper, or one without a creator,
            // can always be saved.
            if (!string.IsNullOrEmpty(Paper.createUser) && Paper.createUser.ToLower() != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.ToLower() && !string.IsNullOrEmpty(Paper.paperId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 另存为平台
        /// </summary>
        public void SaveAsGameExercise()
        {
            // Blocked while a question is in edit state, like Save.
            if (PaperEditValidate.IsQuestionEditStats(this.Paper))
            {
                MsgBoxService.MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_SaveQuestionBeingEdited, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            //显示另存为框
            var saveAsDialog = new SaveAsDialog
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = null
            };
            // The dialog is owned by the host window when a window service exists; otherwise it
            // has no owner.
            if (OwnWindowService != null)
            {
                saveAsDialog.Owner = OwnWindowService.GetOwnWindow();
            }
            //设置最大长度
            saveAsDialog.SetMaxLength(DefaultMaxLength);

            //设置另存为分享是否显示
            saveAsDialog.SetShareControlVisibility(Visibility.Visible);
            ObservableCollection<ShareInfo> shareInfos;
            // The share options depend on the current login user's organization type; see
            // InitShareRange.
            InitShareRange(out shareInfos);
            saveAsDialog.SetShareData(shareInfos);
            // Only an Ok result renames the paper and saves a copy; any other result leaves the
            // paper untouched.
            var result = saveAsDialog.ShowDialog(GetSaveAsDiagTitle(), GetSaveAsDefaultName(), null, null);
            if (result.Status == SaveAsStatus.Ok)
            {
                Paper.title = result.Name;
                SavePaper(SaveTypeEnum.SaveAs, result.Share);
            }
        }

        /// <summary>
        /// 加载另存为所需要的范围
        /// </summary>
        /// <param name="rangeList"></param>
        private void InitShareRange(out ObservableCollection<ShareInfo> rangeList)
        {
            // Builds the share choices from the current login user. Personal is always offered and
            // never pre-checked.
            rangeList = new ObservableCollection<ShareInfo>();
            UserInfo userInfo = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();

            rangeList.Add(new ShareInfo()
            {
                DictName = LanguageFactory.LanguageKeys.GlobalLanguage_Personal,
                DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.Private),
                DictId = EnumUtils.EnumToString(AddResourceShareingEnum.Private),
                IsChecked = false
            });

            // School is offered unless the organization type is City, and is pre-checked for
            // District users.
            if (!userInfo.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.City)))
            {
                rangeList.Add(new ShareInfo()
                {
                    DictName = LanguageFactory.LanguageKeys.GlobalLanguage_School,
                    DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.School),
                    DictId = EnumUtils.EnumToString(AddResourceShareingEnum.School),
                    IsChecked =
                        userInfo.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.District))
                });
            }
            if (userInfo != null && !string.IsNullOrEmpty(userInfo.orgType))
            {
                //设置区本级 国家省市用户、区本级用户
                string val = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigNecessaryValue(ConfigKeyEnum.只有区本级资源中心可以将本区资源分享到平台, false);
                // The district or platform choice is offered when the parent organization is a
                // district, or when the config value equals "1"; it is pre-checked for City users.
                if (userInfo.isParentOrgTypeDistrict || (!string.IsNullOrEmpty(val) && val.Equals("1")))
                {
                    rangeList.Add(new ShareInfo()
                    {
                        DictName = LanguageFactory.LanguageKeys.GlobalLanguage_District,
                        DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.Plat),
                        DictId = EnumUtils.EnumToString(AddResourceShareingEnum.Plat),
                        IsChecked =
                            userInfo.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.City))
                    });
                }
            }
        }

        /// <summary>
        /// 获取另存为默认文件名称
        /// </summary>
        /// <returns></returns>
        public string GetSaveAsDefaultName()
        {
            // Default copy name: the current title, a dash and the localized copy suffix.
            return Paper.title + "-" + LanguageFactory.LanguageKeys.GlobalLanguage_Counterpart;
        }

        /// <summary>
        /// 获取另存为弹出框标题
        /// </summary>
        /// <returns></returns>
        public string GetSaveAsDiagTitle()
        {
            return PaperLanguageFactory.LanguageKeys.Paper_SaveAsGame;
        }

        /// <summary>
        /// 另存为按钮是否允许执行判断
        /// </summary>
        /// <returns></returns>
        public bool CanSaveAsExecute()
        {
            // Save-as needs a paper that already has a server id.
            if (string.IsNullOrEmpty(Paper.paperId))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置另存为后页面默认的值
        /// </summary>
        private void SetDefaultShareRange(string shareValue)
        {
            //另存为分享范围
            ObservableCollection<ShareInfo> rangeList;
            // After a save-as, swaps the property panel's range entry for the option whose
            // DictValue matches the chosen share, so the panel shows the new copy's range. Nothing
            // changes when the value matches no option.
            InitShareRange(out rangeList);
            if (rangeList == null || !rangeList.Any())
            {
                return;
            }
            // Reading PropertyInfoList creates the list if it is still empty, so this copy always
            // exists here.
            List<PropertyInfoModel> currentPropertyInfoList = PropertyInfoList.ToList();
            if (PropertyInfoList != null)
            {
                //找到另存为分享范围
                List<PropertyInfoModel> shareProList = PropertyInfoList.Where(o => o.PropertyFactor == PropertyFactorEnum.RangeFactor).ToList();
                if (shareProList.Any())
                {
                    // Only the first range entry is removed before the new one is added.
                    currentPropertyInfoList.Remove(shareProList[0]);
                }
            }
            List<ShareInfo> currentSelectRangeList = rangeList.Where(o => o.DictValue == shareValue).ToList();
            if (currentSelectRangeList.Any())
            {
                PropertyInfoModel selectShareRangeItem = new PropertyInfoModel
                {
                    PropertyFactor = PropertyFactorEnum.RangeFactor,
                    DictValue = currentSelectRangeList[0].DictValue,
                    DictName = currentSelectRangeList[0].DictName,
                    DictId = currentSelectRangeList[0].DictId
                };
                if (PropertyInfoList != null)
                {
                    currentPropertyInfoList.Add(selectShareRangeItem);
                    // Assigning a new collection raises PropertyChanged, unlike changes made to
                    // the backing field elsewhere.
                    PropertyInfoList = currentPropertyInfoList.ToObservableCollection();
                }
            }
        }

        /// <summary>
        /// 预览游戏练习
        /// </summary>
        public void PreviewGameTemplate()
        {
            //判断当前试题是否编辑
            if (PaperEditValidate.IsQuestionEditStats(this.Paper))
            {
                // Preview is blocked while a question is in edit state.
                MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_SaveQuestionBeingEdited"), MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Warning"));
                return;
            }

            //保存试卷
            if (OldPaper != null && !string.IsNullOrEmpty(OldPaper.paperId))
            {
                //判断是否修改过，保存过的需要判断是否修改过
                if (PaperEditValidate.IsPaperEdit(OldPaper, this.Paper, PropertyInfoList, true, true))
                {
                    // A stored paper is saved as a preview only when it differs from OldPaper; a
                    // failed save cancels the preview.
                    if (!SavePaper(SaveTypeEnum.Preview))
                    {
                        return;
                    }
                }
                else
                {
                    // An unchanged stored paper is previewed from its own ids, with no server
                    // call.
                    tempGameId = Paper.gameId;
                    tempPaperId = Paper.paperId;
                }
            }
            //没有保存过，直接预览
            else
            {
                // A paper never saved always goes through a preview add, which creates its own
                // record; those ids go only to tempGameId and tempPaperId.
                if (!SavePaper(SaveTypeEnum.Preview))
                {
                    return;
                }
            }
            // The template's path is resolved to a server address for the player control.
            string swfPath = ServerUriService.GetServerUriByRelativePathOrFileId(Paper.gameTemplate.templatePath, null);
            GameExerciseFlashControl flashControl = new GameExerciseFlashControl()
            {
                GameId = tempGameId,
                paperID = tempPaperId,
                TemplateSwfPath = swfPath,
                Titile = Paper.title
            };
            flashControl.HideTitleBar();
            // Failures while opening the player are logged and not rethrown, so the command never
            // fails on them.
            try
            {
                Window mainWin = Application.Current.MainWindow;
                if (OwnWindowService != null)
                {
                    mainWin = OwnWindowService.GetOwnWindow();
                }
                // The player opens as a dialog over the host window when one is available,
                // otherwise over the application's main window.
                PlayerFactory.GetResourceLoader(flashControl, ResourceEnvironment.RalmeNixCaChe, Paper.title).ShowAsDialog(mainWin, ResourceJoint.PlayAllFunction);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "游戏练习预览:" + ex.StackTrace);
            }
        }

        /// <summary>
        /// 保存练习除pageload
        /// </summary>
        /// <param name="saveType"></param>
        /// <returns></returns>
        private bool SavePaper(SaveTypeEnum saveType, string saveAsShareRange = "")
        {
            // Shared save path for Save, SaveAs, Preview and Release. It returns false on
            // validation failure, on an unchanged stored paper, or when the server rejects the
            // request. Once the server has accepted the save, an exception raised later still
            // returns true.
            bool isSavePaper = false;

            try
            {
                //设置基本属性
                string resourceShare = "";
                // The panel's range, section, subject, grade and term are copied onto the paper;
                // each field gets whatever GetProperty leaves in its local, which starts empty.
                ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.RangeFactor, ref resourceShare);
                this.Paper.share = resourceShare;
                string subContentType = "";
                ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SectionFactor, ref subContentType);
                this.Paper.paragraphId = subContentType;
                string contentType = "";
                ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SubjectFactor, ref contentType);
                this.Paper.subjectId = contentType;
                string format = "";
                ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.GradeFactor, ref format);
                this.Paper.grade = format;
                string version = "";
                ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.TermFactor, ref version);
                this.Paper.term = version;
                //另存为，修改分享范围
                if (saveType == SaveTypeEnum.SaveAs && !string.IsNullOrEmpty(saveAsShareRange))
                {
                    // A save-as takes the share chosen in the dialog; with none chosen, as when
                    // closing, the panel's range stays.
                    this.Paper.share = saveAsShareRange;
                }

                // Validation failures return before any server call or state change.
                if (!PaperValidate.Validate(Paper, true))
                {
                    return false;
                }

                // For Save and Release of a stored paper, no detected change and no score edit
                // only shows a notice and returns false; Preview and SaveAs skip this check.
                if (saveType != SaveTypeEnum.Preview && saveType != SaveTypeEnum.SaveAs && OldPaper != null &&
                      !string.IsNullOrEmpty(OldPaper.paperId) &&
                      !PaperEditValidate.IsPaperEdit(OldPaper, this.Paper, PropertyInfoList) && !IsEditScore)
                {
                    MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_NoModificationsPaper"));
                    return false;
                }

                //可能修改试卷库里的试卷另存为，所在需要清除paperId,并重新给createUser赋值
                if (saveType == SaveTypeEnum.SaveAs)
                {
                    // Clearing the id sends the copy down the add branch below, owned by the
                    // current account.
                    this.Paper.paperId = "";
                    this.Paper.createUser = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                }

                //因为老师删除学生后，create_user为空，新建试卷需要判断该问题
                this.Paper.createUser = string.IsNullOrEmpty(this.Paper.createUser) ? "" : this.Paper.createUser;

                // An existing paper that belongs to another account is added as a new record
                // instead of modified. Example: id "p1", creator "a", account "b" gives an add; a
                // missing creator counts as the user's own.
                bool isModifyForTeacherAndStudent = !string.IsNullOrEmpty(this.Paper.paperId) && this.Paper.createUser != "" && this.Paper.createUser != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                if (string.IsNullOrEmpty(this.Paper.paperId) || isModifyForTeacherAndStudent || saveType == SaveTypeEnum.Preview)
                {
                    // The new record's id and code are cleared so the server assigns them, and the
                    // game takes the paper's title as its name.
                    AddMyPapeReq addMyPaperReq = PaperConvert.GetSavePaper(this.Paper, PropertyInfoList, true);
                    addMyPaperReq.gameTemplateId = this.Paper.gameTemplate.templateId;
                    addMyPaperReq.gameName = addMyPaperReq.paper.title;
                    addMyPaperReq.paper.paperId = null;
                    addMyPaperReq.paper.paperCode = null;
                    addMyPaperReq.paper.version = "";
                    // The "d" format writes the enum's numeric value as text, for both source and
                    // status.
                    addMyPaperReq.paper.source = LaunchModeEnum.teacher.ToString("d");
                    // A preview add is stored with preview status; every other add is stored as a
                    // draft.
                    if (saveType == SaveTypeEnum.Preview)
                    {
                        addMyPaperReq.paper.status = PaperStatusEnum.preview.ToString("d");
                    }
                    else
                    {
                        addMyPaperReq.paper.status = PaperStatusEnum.draft.ToString("d");
                    }
                    AddMyPaperResp addMyPaperResp;

                    // On rejection the server message is shown and logged and false returned,
                    // before any id is written back.
                    if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddMyPapeReq, AddMyPaperResp>().GetJsonData(addMyPaperReq, out addMyPaperResp))
                    {
                        MsgBoxService.MsgBoxService.ShowMsg(addMyPaperResp.serverResult.resultMessage, MsgButton.OK);
                        Log.Write(Log.LogType.Error, "游戏练习保存失败", string.Format("平台返回信息：code={0} message={1}", addMyPaperResp.serverResult.resultCode, addMyPaperResp.serverResult.resultMessage));
                        return false;
                    }
                    // From here on the save counts as done, even if a later step throws.
                    isSavePaper = true;
                    // Only Save and SaveAs show a success popup; a homework game exercise gets its
                    // own message, and Release and Preview stay silent.
                    if (saveType == SaveTypeEnum.Save || saveType == SaveTypeEnum.SaveAs)
                    {
                        if (_resourceInfo != null && _resourceInfo.AddInfo != null && _resourceInfo.AddInfo.Reserve != null && _resourceInfo.AddInfo.Reserve.ToString() == "HomeWorkGameExercise")
                        {
                            MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_GameExerciseSaveSuccess"), LanguageFactory.GetStringByKey("GlobalLanguage_GameExerciseSaveSuccess"));
                        }
                        else
                        {
                            MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_SaveAndAddToQuestionBank,
                                LanguageFactory.LanguageKeys.GlobalLanguage_SaveAndAddToResourceCenter,
                                MessageImage.Success);
                        }
                    }

                    // The template id is cached on disk per account whenever the context has a
                    // login account; see SaveGameTemplateId.
                    if (ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.CurrentLoginUser != null && ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null && !string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount))
                    {
                        SaveGameTemplateId(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount, addMyPaperReq.gameTemplateId);
                    }
                    if (saveType != SaveTypeEnum.Preview)
                    {
                        //将id回写
                        this.Paper.paperId = addMyPaperResp.paperId;
                        // Returned game id and code replace the paper's own for non-preview adds;
                        // a preview keeps them apart so the next Save still targets the right
                        // record.
                        this.Paper.gameId = addMyPaperResp.gameId;
                        this.Paper.gameCode = addMyPaperResp.gameCode;

                        // The course-ware list is told about the new game only while a course-ware
                        // is open.
                        if (ContextService.AddInDataCtx != null &&
                        ContextService.AddInDataCtx.CurrentCourseware != null)
                        {
                            AddResourceToCourseware();
                        }
                    }
                    else
                    {
                        // Preview results go only to the temp ids read by PreviewGameTemplate.
                        tempGameId = addMyPaperResp.gameId;
                        tempPaperId = addMyPaperResp.paperId;
                    }
                }
                else
                {
                    // Modify branch: status is left as the converter built it, except that a
                    // preview forces preview status.
                    ModifyMyPaperReq modifyMyPaperReq = PaperConvert.GetSaveModifyPaper(this.Paper, PropertyInfoList, true);
                    modifyMyPaperReq.paper.source = LaunchModeEnum.teacher.ToString("d");
                    if (saveType == SaveTypeEnum.Preview)
                    {
                        modifyMyPaperReq.paper.status = PaperStatusEnum.preview.ToString("d");
                    }
                    ModifyMyPaperResp modifyMyPaperResp;
                    // On rejection the server message is shown and logged and false returned, and
                    // IsEditScore stays set.
                    if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyMyPaperReq, ModifyMyPaperResp>().GetJsonData(modifyMyPaperReq, out modifyMyPaperResp))
                    {
                        MsgBoxService.MsgBoxService.ShowMsg(modifyMyPaperResp.serverResult.resultMessage, MsgButton.OK);
                        Log.Write(Log.LogType.Error, "游戏练习保存失败", string.Format("平台返回信息：code={0} message={1}", modifyMyPaperResp.serverResult.resultCode, modifyMyPaperResp.serverResult.resultMessage));
                        return false;
                    }
                    isSavePaper = true;
                    // The score-edit flag is cleared only after a successful modify.
                    IsEditScore = false;
                    // Only a plain Save of an existing paper shows the modified popup.
                    if (saveType == SaveTypeEnum.Save)
                    {
                        MsgBoxService.MsgBoxService.ShowPopupMsg(PaperLanguageFactory.LanguageKeys.Paper_ModifiedGameExercise, PaperLanguageFactory.LanguageKeys.Paper_ModifiedGameExercise);
                    }
                    if (ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.CurrentLoginUser != null && ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null && !string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount))
                    {
                        SaveGameTemplateId(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount, modifyMyPaperReq.gameTemplateId);
                    }
                    // Ids returned by a non-preview modify are written back, and an open
                    // course-ware gets an edit message.
                    if (saveType != SaveTypeEnum.Preview)
                    {
                        //将id回写
                        this.Paper.paperId = modifyMyPaperResp.paperId;
                        this.Paper.gameId = modifyMyPaperResp.gameId;
                        this.Paper.gameCode = modifyMyPaperResp.gameCode;

                        if (ContextService.AddInDataCtx != null &&
                            ContextService.AddInDataCtx.CurrentCourseware != null)
                        {
                            ModifyResourceToCourseware();
                        }
                    }
                    // The handler gets the ids from the modify response, for preview saves too.
                    OnSavercompleteAction.Invoke(new List<string>() { modifyMyPaperResp.paperId, modifyMyPaperResp.gameId, this.Paper.gameTemplate.templatePath, Paper.title });
                }
            }
            catch (Exception ex)
            {
                // An exception before the server accepted the save returns false; after acceptance
                // execution falls through to the refresh and broadcasts below.
                Log.Write(Log.LogType.Error, ex.StackTrace);
                if (!isSavePaper)
                {
                    return false;
                }
            }

            // Save and SaveAs reload the record by game id, which also rebuilds OldPaper; Release
            // reloads when the push dialog closes (group_Close), and Preview never reloads.
            if (saveType != SaveTypeEnum.Release && saveType != SaveTypeEnum.Preview)
            {
                RefreshGameExerciseInfo();
            }
            // A save-as also updates the panel's range and passes the new title on.
            if (saveType == SaveTypeEnum.SaveAs)
            {
                SetDefaultShareRange(saveAsShareRange);
                if (GameExerciseSaveAsComplete != null)
                    GameExerciseSaveAsComplete(Paper.title);
            }
            //删除试题
            var messenger = CoreFactory.GetInstance().GetMessangerService();
            // These broadcasts go out after every save the server took, even when a later step
            // threw.
            messenger.GetMessanger().NotifyColleagues(ResourceSearchMsg.MSG_REFUSHQUESTION);
            //局部刷新资源库 （提取从课件出来的资源，进行刷新）

            messenger.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE);

            // Question, resource and homework lists are told to refresh after every save the
            // server accepted, previews included.
            messenger.GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHHOMEWORKLIST);
            return isSavePaper;
        }

        private Visibility _saveAsState1;

        public Visibility SaveAsState
        {
            get { return _saveAsState1; }
            set
            {
                _saveAsState1 = value;
                this.RaisePropertyChanged("SaveAsState");
            }
        }

        private Visibility _saveState1;
        public Visibility SaveState
        {
            get { return _saveState1; }
            set
            {
                _saveState1 = value;
                this.RaisePropertyChanged("SaveState");
            }
        }

        /// <summary>
        /// 引用
        /// </summary>
        public void Reference()
        {
            // Starts a drag-style cross reference. It builds a descriptor of the game, shows the
            // cross-reference window and hooks the global mouse, then broadcasts the descriptor.
            // DragResourceComplate, or the second MouseUp, undoes this.
            RalmeNix.JsonModel.ResourceOperate.getResourceList.resource resource =
                    new RalmeNix.JsonModel.ResourceOperate.getResourceList.resource
                    {
                        resourcesId = Paper.gameId,
                        subContentType =
                            EnumUtils.EnumToString(SubContentTypeEnum.S3DMESSAGECONTENT),
                        resourcesName = Paper.resourcesName,
                        contentNo = Paper.gameCode
                    };
            // With no game code, the paper code serves as both content number and resource code.
            if (string.IsNullOrEmpty(resource.contentNo))
            {
                resource.contentNo = Paper.paperCode;
                resource.resourceCode = Paper.paperCode;
            }
            PlayerFactory.GetResourceLoader(_resourceInfo, ResourceEnvironment.RalmeNixCaChe,
                ResourceShowType.Default,
                    resourceFlowEnum: ResourceFlowEnum.CrossRef)
                    .ControlWinShow(true);
            BusinessFactory.GetInstance().GetResourceIconService().SetCurPathFromType(resource.subContentType, resource.format);
            MouseHook.SetGlobalMouse();
            // Marks a reference as active, which DragResourceComplate and MouseUp check before
            // undoing anything.
            _isBeRef = true;
            ResourceCenterFactory.ResourceCenterService.SetIsCrossRef(true);
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_RESOURCEREF, resource);
        }

        /// <summary>
        /// True from Reference until the drop completes or the second mouse-up.
        /// </summary>
        private bool _isBeRef;
        /// <summary>
        /// Mouse-ups counted while a reference is active; reset to zero when it ends.
        /// </summary>
        private int _mouseUpTime;

        /// <summary>
        /// Ends an active reference right away when the drop completes: hides the window, frees the
        /// hook, restores the cursor and resets both fields. Does nothing when no reference is
        /// active.
        /// </summary>
        public void DragResourceComplate()
        {
            if (_isBeRef)
            {
                PlayerFactory.GetResourceLoader(_resourceInfo, ResourceEnvironment.RalmeNixCaChe,
                ResourceShowType.Default,
                resourceFlowEnum: ResourceFlowEnum.CrossRef)
                .ControlWinShow(false);
                MouseHook.FreeGlobalMouse();
                Mouse.OverrideCursor = null;
                _mouseUpTime = 0;
                _isBeRef = false;
            }
        }

        /// <summary>
        /// The first mouse-up after Reference is ignored and the second ends it. Example: the count
        /// goes 0 to 1 and returns; on the next mouse-up it goes 1 to 2, the window is hidden, the
        /// hook freed and the count reset.
        /// </summary>
        public void MouseUp()
        {
            if (_isBeRef)
            {
                _mouseUpTime++;
                if (_mouseUpTime < 2)
                {
                    return;
                }

                PlayerFactory.GetResourceLoader(_resourceInfo, ResourceEnvironment.RalmeNixCaChe,
                ResourceShowType.Default,
                resourceFlowEnum: ResourceFlowEnum.CrossRef)
                .ControlWinShow(false);
                MouseHook.FreeGlobalMouse();
                Mouse.OverrideCursor = null;
                _mouseUpTime = 0;
                _isBeRef = false;
            }
        }

        /// <summary>
        /// 设置主界面资源
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Keeps the resource for later player and reference calls, then sets up the paper
            // according to what the resource carries.
            _resourceInfo = resourceInfo;
            // No details means a new exercise: Paper must already exist and gets a title from the
            // localized prefix, the date and the hour-minute time.
            if (resourceInfo.ResourceDetails == null)
            {
                resourceInfo.Title = LanguageFactory.LanguageKeys.GlobalLanguage_GameExercise + "-"
                                     + DateTime.Now.ToString("yyyyMMdd") + "-"
                                     + DateTime.Now.ToString("HHmm");
                Paper.title = resourceInfo.Title;
            }
            else if (resourceInfo.ResourceDetails is GetPaperInfoResp)
            {
                // A stored paper: Paper and OldPaper come from two separate conversions of the
                // same server record, so later edit checks compare the edited paper against it.
                GetPaperInfoResp resp = resourceInfo.ResourceDetails as GetPaperInfoResp;
                // An empty paper list leaves Paper and the snapshot as they were.
                if (resp.paperList == null || resp.paperList.Count <= 0) return;
                Paper = new PaperModel();
                Paper = PublishPaperViewConverter.ConvertAddModifyPaper(resp.paperList[0], true);
                OldPaper = PublishPaperViewConverter.ConvertAddModifyPaper(resp.paperList[0], true);

                // The backing field is filled directly from the paper's own share, section, grade,
                // term and subject, so the lazy getter returns these instead of teacher defaults.
                if (_propertyInfoList == null)
                {
                    _propertyInfoList = new ObservableCollection<PropertyInfoModel>();
                }
                ResourcePropertyControl.GenerateItemSourceByFactors(Paper.share, Paper.paragraphId, Paper.grade, Paper.term, Paper.subjectId, ref _propertyInfoList);

                if (SelectGameTemplateInfo == null)
                {
                    SelectGameTemplateInfo = new GetGameTemplateRsp.GameTemplate();
                }

                // The template comes from the stored record, ready for InitModifyGameExerciseInfo
                // to put back on the paper.
                SelectGameTemplateInfo = PublishPaperViewConverter.ConvertGameTemplate(resp.paperList[0]);
                // The stored paper must have at least one level; the first becomes selected.
                SelectPaperLevel = Paper.paperLevelList[0];

                // More than one level shows the layer settings and fills the next-step caption and
                // percent for the first level; a single level is flagged as first and loaded.
                if (this.Paper.paperLevelList.Count > 1)
                {
                    this.Paper.LayerSettingVisibility = Visibility.Visible;
                    SetRightLeveledInfo(this.Paper, this.Paper.paperLevelList[0], this.Paper.paperLevelList);
                }
                else
                {
                    this.Paper.paperLevelList[0].IsFirstAdd = true;
                    this.Paper.paperLevelList[0].IsLoadAdd = true;
                }
                // Exactly the first level is left marked as selected.
                foreach (var item in this.Paper.paperLevelList)
                {
                    item.IsSelectLeveled = false;
                }
                this.Paper.paperLevelList[0].IsSelectLeveled = true;

                SetSelectQuestionInfo();
                SetLevelInfo();
                // When the player already has a cross-reference window open, the reference button
                // is shown.
                int windowCount = PlayerFactory.GetResourceLoader(resourceInfo,
                    ResourceEnvironment.RalmeNixCaChe,
                    resourceFlowEnum: ResourceFlowEnum.CrossRef).GetWinCount();
                if (windowCount >= 1)
                {
                    ReferenceVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// A game exercise always reports that no download is needed.
        /// </summary>
        public bool IsNeedDownload()
        {
            return false;
        }

        /// <summary>
        /// Before pushing, a stored paper that was edited is saved in place by its creator or as a
        /// copy by anyone else. An unedited stored paper is pushed as it is, and a never-saved
        /// paper is saved first. Any failed save ends here before the push dialog opens.
        /// </summary>
        public void Release()
        {
            //判断当前试题是否编辑
            if (PaperEditValidate.IsQuestionEditStats(this.Paper))
            {
                MsgBoxService.MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_SaveQuestionBeingEdited, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            //离线不允许发布
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                // Release is refused while the add-in runs offline.
                MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            //Paper修改
            if (OldPaper != null && !string.IsNullOrEmpty(OldPaper.paperId))
            {
                //判断是否修改过，保存过的需要判断是否修改过
                if (PaperEditValidate.IsPaperEdit(OldPaper, this.Paper, PropertyInfoList, true, true))
                {
                    //修改过判断是不是创建人，不是创建人发布时要另存为
                    if (this.Paper.createUser != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                    {
                        // A copy is saved when the current account did not create the paper, so
                        // the creator's record is never modified by someone else.
                        if (!SavePaper(SaveTypeEnum.SaveAs))
                        {
                            return;
                        }
                    }
                    //创建人直接保存
                    else
                    {
                        if (!SavePaper(SaveTypeEnum.Release))
                        {
                            return;
                        }
                    }

                }
            }
            //没有保存过，直接保存
            else
            {
                // A paper never saved is stored first so it has a game id to push.
                if (!SavePaper(SaveTypeEnum.Release))
                {
                    return;
                }
            }
            Window window = Application.Current.MainWindow;
            if (OwnWindowService != null)
            {
                window = OwnWindowService.GetOwnWindow();
            }
            // The push dialog sends the chosen class to group_SubmitEvent, and its close triggers
            // group_Close.
            PublicService service = new PublicService(ContextService.AddInDataCtx, HotType.GameExercise, PaperLanguageFactory.LanguageKeys.Paper_GameExercisePush);
            service.SubmitHandle += group_SubmitEvent;
            service.CloseAction += group_Close;
            service.PrepareCenterNormalPush(window);
        }

        /// <summary>
        /// Reloads the record by game id once the push dialog closes, which also covers the release
        /// save that skipped the reload in SavePaper.
        /// </summary>
        private void group_Close(object sender, EventArgs e)
        {
            RefreshGameExerciseInfo();
        }

        /// <summary>
        /// Publishes the current game id to the class chosen in the push dialog.
        /// </summary>
        private void group_SubmitEvent(object sender, SubmitArgs args)
        {
            PublishGameReq rootObj = new PublishGameReq();
            rootObj.gameId = this.Paper.gameId;
            AssignPaperReqSet(args.CurrentClass, rootObj);

            PublishGameResp rootObj2;
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PublishGameReq, PublishGameResp>().
                GetJsonData(rootObj, out rootObj2))
            {
                // Already released, no seat for a student, and result code -1 show the server
                // message; any other failure shows the generic failed message.
                if (rootObj2.serverResult.resultCode == RalmeNix.JsonModel.Public.ResultCodeEnum.GameAlreadReleased)
                {
                    MsgBoxService.MsgBoxService.ShowMsg(rootObj2.serverResult.resultMessage, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                if (rootObj2.serverResult.resultCode == RalmeNix.JsonModel.Public.ResultCodeEnum.StudentHasNoSeat)
                {
                    MsgBoxService.MsgBoxService.ShowMsg(rootObj2.serverResult.resultMessage,
                        MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                if (rootObj2.serverResult.resultCode == -1)
                {
                    MsgBoxService.MsgBoxService.ShowMsg(rootObj2.serverResult.resultMessage, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                MsgBoxService.MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_GameExerciseReleasedFailed,
                    MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
            else
            {
                // On success a popup is shown and the record list is told to refresh for this game
                // id.
                MsgBoxService.MsgBoxService.ShowPopupMsg(PaperLanguageFactory.
                    LanguageKeys.Paper_GameExercisePushSuccessFully,
                    PaperLanguageFactory.LanguageKeys.Paper_GameExercisePushSuccessFully,
                    MessageImage.Success);

                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHRECORDLIST, rootObj.gameId);
            }
        }

        /// <summary>
        /// Builds one class entry for the request: the class id, the timed-release flag as "1" or
        /// "0" with its time, and the chosen students.
        /// </summary>
        public void AssignPaperReqSet(ReleaseClass currentClassGroup, PublishGameReq rootObj)
        {
            Gameclass paperClass = new Gameclass();
            paperClass.classId = currentClassGroup.classId;

            rootObj.gameClassList = new List<Gameclass>();

            paperClass.isTimeRelease = "0";
            paperClass.timeReleaseTime = "";
            if (currentClassGroup.ReleaseTimeEnable)
            {
                paperClass.isTimeRelease = "1";
                paperClass.timeReleaseTime = currentClassGroup.ReleaseTime;
            }

            // In group mode only checked groups that have students count. Their checked students
            // are added, and their ids are joined with commas, the trailing comma removed.
            // Example: groups g1 and g2 give "g1,g2". With no groups at all, the student list
            // stays unset.
            if (currentClassGroup.AllowGroup)
            {
                if (currentClassGroup.Groups != null)
                {
                    paperClass.studentIdList = new List<string>();
                    var selectItemSource = currentClassGroup.Groups.Where(o => o.IsChecked && o.Students != null && o.Students.Count > 0).ToList();
                    if (selectItemSource.Count > 0)
                    {
                        foreach (ReleaseGroup group in selectItemSource)
                        {
                            foreach (StudentInfoBase student in group.Students.Where(o => o.IsChecked).ToList())
                            {
                                paperClass.studentIdList.Add(student.studentId);
                            }
                            paperClass.groupIds = paperClass.groupIds + group.groupId + ",";
                        }
                        if (!string.IsNullOrEmpty(paperClass.groupIds))
                        {
                            paperClass.groupIds = paperClass.groupIds.Substring(0, paperClass.groupIds.Length - 1);
                        }
                    }
                }
            }
            else
            {
                // Without grouping, checked students are taken from every group whether or not the
                // group is checked, and the list is always created, empty if none is checked.
                paperClass.studentIdList = new List<string>();
                if (currentClassGroup.Groups != null)
                {
                    foreach (ReleaseGroup ReleaseGroup in currentClassGroup.Groups)
                    {
                        if (ReleaseGroup.Students != null && ReleaseGroup.Students.Count > 0)
                        {
                            foreach (var studentinfoBase in ReleaseGroup.Students)
                            {
                                if (studentinfoBase.IsChecked)
                                {
                                    paperClass.studentIdList.Add(studentinfoBase.studentId);
                                }
                            }
                        }
                    }
                }
            }
            rootObj.gameClassList.Add(paperClass);
        }

        /// <summary>
        /// Tells the open course-ware about a newly added game through the messenger on the
        /// dispatcher; the content number falls back to the game id when there is no game code.
        /// </summary>
        private void AddResourceToCourseware()
        {
            //添加到课件资源表格中
            RalmeNix.JsonModel.ResourceOperate.getResourceList.resource res = new RalmeNix.JsonModel.ResourceOperate.getResourceList.resource();
            res.resourcesId = this.Paper.gameId;
            res.resourcesName = this.Paper.title;
            res.contentNo = string.IsNullOrEmpty(this.Paper.gameCode) ? this.Paper.gameId : this.Paper.gameCode;
            res.subContentType = "110001";
            res.resourcesType = "19";

            var iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                DispatcherUtils.BeginInvoke(() => iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_ADDRESOURCE, res));
            }
            catch (Exception ex2)
            {
                Log.Write(Log.LogType.Error, ex2.StackTrace, "无法添加游戏练习到课件资源列表中");
            }
        }

        /// <summary>
        /// Tells the open course-ware about an edited game; unlike the add, it sends the game code
        /// without fallback and sets no resource type.
        /// </summary>
        private void ModifyResourceToCourseware()
        {
            //编辑已经添加到课件资源表格中
            RalmeNix.JsonModel.ResourceOperate.getResourceList.resource res = new RalmeNix.JsonModel.ResourceOperate.getResourceList.resource();
            res.resourcesId = this.Paper.gameId;
            res.resourcesName = this.Paper.title;
            res.contentNo = this.Paper.gameCode;
            res.subContentType = "110001";
            var iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                DispatcherUtils.BeginInvoke(() => iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_EDITRESOURCE, res));
            }
            catch (Exception ex2)
            {
                Log.Write(Log.LogType.Error, ex2.StackTrace, "无法添加试卷到课件资源列表中");
            }
        }

        /// <summary>
        /// 刷新游戏练习
        /// </summary>
        private void RefreshGameExerciseInfo()
        {
            // Reads the record back by game id; if the read fails, the paper and snapshot stay as
            // they were, with no message.
            var paperInfo = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPaperInfoReq, GetPaperInfoResp>();
            GetPaperInfoReq req = new GetPaperInfoReq()
            {
                GameId = this.Paper.gameId
            };
            GetPaperInfoResp resp;
            if (paperInfo.GetJsonData(req, out resp))
            {
                ModifyGameExercise(resp);
            }
        }

        /// <summary>
        /// Sets the next-step caption and pass percent for one level. The last level gets a done
        /// caption naming itself, and any other an advance caption naming the next level. Example:
        /// with levels A and B, level A gives the advance caption with “B”.
        /// </summary>
        public void SetRightLeveledInfo(PaperModel paper, PaperLevel paperLevel, ObservableCollection<PaperLevel> paperLevels)
        {
            if (paper == null) return;
            int currentIndex = paperLevels.IndexOf(paperLevel);
            if ((currentIndex + 1) >= paperLevels.Count)
            {
                paper.BackHierarchyName = LanguageFactory.LanguageKeys.GlobalLanguage_Done + "“" + paperLevel.levelName + "”";
            }
            else
            {
                paper.BackHierarchyName = LanguageFactory.LanguageKeys.GlobalLanguage_AdvanceTo + "“" + paperLevels[currentIndex + 1].levelName + "”";
            }
            // The percent is the level's accuracy, or "0" when that is empty.
            paper.Percent = paperLevel.accuracy;
            if (string.IsNullOrEmpty(paperLevels[currentIndex].accuracy))
            {
                paper.Percent = "0";
            }
        }

        /// <summary>
        /// 关闭tab时判断是否保存内容
        /// </summary>
        /// <returns></returns>
        public bool Closing()
        {
            // Returns true when the tab may close. A stored, unchanged paper closes without
            // asking; anything else asks Yes, No or Cancel. Cancel keeps the tab, No closes
            // without saving, and Yes closes only if the save goes through.
            bool isSave = false;
            if (OldPaper != null && !string.IsNullOrEmpty(OldPaper.paperId))
            {
                if (PaperEditValidate.IsPaperEdit(OldPaper, this.Paper, PropertyInfoList, true, true))
                {
                    isSave = true;
                }
            }
            else
            {
                isSave = true;
            }
            if (isSave)
            {
                //提示是否保存
                MsgResult ret = MsgBoxService.MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_SaveTheGameExercise, MsgButton.YesNoCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                switch (ret)
                {
                    case MsgResult.Cancel:
                        return false;

                    case MsgResult.No:
                        return true;

                    default:
                        //判断当前试题是否编辑
                        if (PaperEditValidate.IsQuestionEditStats(this.Paper))
                        {
                            // Yes is refused while a question is in edit state, which keeps the
                            // tab open.
                            MsgBoxService.MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_SaveQuestionBeingEdited, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            return false;
                        }
                        // Default copy name for the dialog: the localized prefix, the date and
                        // hour-minute time, and the copy suffix.
                        string fileName = LanguageFactory.LanguageKeys.GlobalLanguage_GameExercise + "_" + DateTime.Now.ToString("yyyyMMdd") + "-" + DateTime.Now.ToString("HHmm")
                        + "-" + LanguageFactory.LanguageKeys.GlobalLanguage_Counterpart;
                        
                        //修改教师转化为学生后不能修改问题
                        if (!string.IsNullOrEmpty(this.Paper.createUser)&& this.Paper.createUser.ToLower() != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.ToLower())
                        {
                            // A paper created by another account is saved as a copy. This dialog
                            // shows no share choices, so the copy keeps the panel's range.
                            SaveAsDialog saveAsDialog = new SaveAsDialog();
                            //设置最大长度
                            saveAsDialog.SetMaxLength(DefaultMaxLength);
                            var result = saveAsDialog.ShowDialog(PaperLanguageFactory.LanguageKeys.Paper_SaveAsGame, fileName, null, null);
                            if (result.Status == SaveAsStatus.Ok)
                            {
                                Paper.title = result.Name;
                                if (SavePaper(SaveTypeEnum.SaveAs))
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // The user's own paper, or one without a creator, is saved in place
                            // and closes only if that save succeeds, which includes the no-change
                            // notice.
                            if (SavePaper(SaveTypeEnum.Save))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                }
            }
            return true;
        }

        /// <summary>
        /// 缓存发布的游戏模板ID
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="gameTemplateId">游戏模板ID</param>
        private void SaveGameTemplateId(string userId, string gameTemplateId)
        {
            // Remembers the latest template used per account in a text file named after the
            // account under the configured folder. Any older file is deleted first, so the file
            // holds only the newest id; errors are logged and ignored.
            StreamWriter stream = null;
            try
            {
                // With no configured folder nothing is written.
                if (string.IsNullOrEmpty(SystemConstValue.USERSELECTGAMETEMPLATE_PATH)) return;
                if (!Directory.Exists(SystemConstValue.USERSELECTGAMETEMPLATE_PATH))
                {
                    Directory.CreateDirectory(SystemConstValue.USERSELECTGAMETEMPLATE_PATH);
                }
                string fileName = SystemConstValue.USERSELECTGAMETEMPLATE_PATH + "\\" + userId + ".txt";
                if (System.IO.File.Exists(fileName))
                {
                    FileInfo file = new FileInfo(fileName);
                    file.Delete();
                }
                // The old file was just deleted, so appending starts a fresh file holding only
                // this id.
                stream = (new StreamWriter(fileName, true));
                stream.Write(gameTemplateId);
                stream.Close();
            }
            catch (Exception)
            {
                Log.Write(Log.LogType.Error, "缓存游戏模板ID失败！");
            }
            finally
            {
                // Closes the writer when an exception cut the write short; closing a writer
                // already closed above has no further effect.
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }
    }
}
