/*
 * Drives the dialog where a teacher assembles, scores, saves and publishes a layered test paper.
 * Paper is built in one of three ways: from a smart-composed question list through InitNewPaper,
 * from platform paper details through SetResourceInfo and ModifyPaper, or from an imported
 * PaperModel through ImportQuestion. Those paths then call SetSelectQuestionInfo and SetLevelInfo
 * to refresh the per-type score rows, totals and per-level counts. Save, SaveAs, Release,
 * DownLoadPaper and Closing all funnel into SavePaper, which adds or modifies the paper on the
 * platform; RefreshPaperInfo then re-reads it and resets OldPaper, the baseline that
 * IsPaperEdit-style checks compare against. TempQuestionList holds pending imported questions
 * until a successful save clears it, and Paper must be set before any command's CanExecute runs,
 * since those checks dereference it.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Context;
using AddinService.Interface.ResourcePlayer.Service;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.CommonUIControl.ReleaseControl;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.CustomControls.SaveAs;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PublicBaseClass;
using MelroRex.LaunchUtils;
using RalmeNix.Paper.Function;
using RalmeNix.Paper.ResourceConvert;
using RalmeNix.Paper.Service;
using RalmeNix.UIResources.Enums;
using RalmeNix.JsonModel.Paper;
using AddinService.Model.SystemConfig;
using RalmeNix.JsonModel.Paper.AssignPaper;
using LanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using PaperLanguageFactory = RalmeNix.Paper.Language.LanguageFactory;

#endregion

namespace RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter
{
    /// <summary>
    ///     发布试卷弹出框ViewModel
    /// </summary>
    public class PublishPaperViewModel : ViewModelBase
    {
        #region 声明

        /// <summary>
        /// Set to true by ModifyQuestionsScore whenever a row score is written onto a question, and
        /// cleared only after a successful modify save. SavePaper reads it so that an already-saved
        /// paper whose only change is its scores is not rejected with the no-modification popup.
        /// </summary>
        private bool
            IsEditScore; // 当前试卷是否编辑过分数，默认为false，点击保存或其他引起立即保存的操作后需要复位

        private PaperModel _paper;
        private bool _isNowQuestionEdit; //是否已经进入试题编辑状态

        /// <summary>
        /// One row per question type found among the paper's questions and their children.
        /// SetSelectQuestionInfo rebuilds it, and ModifyQuestionsScore matches each question's
        /// typelevel against a row's QuestionId to pick the score.
        /// </summary>
        private ObservableCollection<ModifyQuestionScoreInfo>
            _questionList; //已选择的试题类型列表（试题修分使用）
        private ObservableCollection<PropertyInfoModel>
            _propertyInfoList; //发布试卷的弹出框中 属性栏加载的项

        private ObservableCollection<PaperLevel>
            _paperLevelList; //试卷设置分层弹出框，也就是发布试卷弹出框的列表数据
        /// <summary>
        /// Holds a count, not a flag: the number of TempQuestionList entries that fail
        /// PublishPaperValidation, recomputed at the end of every SetSelectQuestionInfo call.
        /// </summary>
        private int _questionErrorNumber; //已选择的试题是否有错误项

        private int _selectQuestionCount; //已选择的试题的数量
        private decimal _selectQuestionScoreCount; //已选择的试题的分值
        private string _selectQuestionInfo; //已选试题信息

        /// <summary>
        ///     另存为完成后的回调，参数为试卷标题
        /// </summary>
        public Action<string> PaperSaveAsComplete;

        /// <summary>
        /// Starts true and is updated by RunTypeChanged, but CanDownLoadPaperExecute overwrites it
        /// on every query, so the value the download command sees always comes from that check.
        /// </summary>
        private bool _isAllowDownload; //是否允许下载

        /// <summary>
        ///     保存导入试题前获取章节和知识点
        /// </summary>
        public Action GetChapterAndKnowledgeAction;

        /// <summary>
        /// Used as the name length limit for both save-as dialogs, the one opened by SaveAs and the
        /// one opened from Closing.
        /// </summary>
        private const int DefaultMaxLength = 50; //另存为名称的最大长度

        /// <summary>
        /// True between Reference and the end of a drag, meaning the global mouse hook is
        /// installed. DragResourceComplate and the second MouseUp both release the hook and reset
        /// this flag.
        /// </summary>
        private bool _isBeRef; //是否正在参考资源

        //导入试题时已使用的学段和科目
        public string paragraphid = "";
        /// <summary>
        /// Together with paragraphid, records the section and subject last applied to imported
        /// questions by ChangQuestionTypeLevel. While both are empty the skip check there can never
        /// match, so the first call after an import always goes on to notify and update.
        /// </summary>
        public string subjectid = "";

        #endregion

        #region 属性

        /// <summary>
        ///     试卷（包含试题）
        /// </summary>
        public PaperModel Paper
        {
            get { return _paper; }
            set
            {
                _paper = value;
                RaisePropertyChanged("Paper");
            }
        }

        /// <summary>
        /// Set to the first level by InitNewPaper and ModifyPaper. As an auto-property it raises no
        /// change notification, so bindings only see a new value when they re-read it.
        /// </summary>
        public PaperLevel SelectPaperLevel { get; set; }

        /// <summary>
        ///     智能组卷中试卷ID
        /// </summary>
        public string SmartPaperBookId { get; set; }

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, like most setters here.
        /// This class never assigns it itself.
        /// </summary>
        public bool IsNowQuestionEdit
        {
            get { return _isNowQuestionEdit; }
            set
            {
                if (_isNowQuestionEdit != value)
                {
                    _isNowQuestionEdit = value;
                    RaisePropertyChanged("IsNowQuestionEdit");
                }
            }
        }

        public ObservableCollection<ModifyQuestionScoreInfo> QuestionList
        {
            get { return _questionList; }
            set
            {
                _questionList = value;
                RaisePropertyChanged("QuestionList");
            }
        }

        /// <summary>
        /// Distinct typelevel values of the current questions and their child questions, in
        /// first-seen order. SetSelectQuestionInfo replaces it on every call before
        /// GetQuestionTypeList fills it.
        /// </summary>
        private List<string> QuestionTypeList = new List<string>(); //当前试题列表选题所对应的类型列表

        /// <summary>
        /// Questions still waiting to be saved to the platform. ImportQuestion fills it with
        /// converted copies of the imported questions. SavePaper validates, uploads and batch-saves
        /// them, then clears the list on success. While it is non-empty, IsPaperEdit and Release
        /// treat the paper as changed.
        /// </summary>
        public List<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> TempQuestionList { get; set; }

        private PaperEnum _paperEnumType = PaperEnum.Add;

        /// <summary>
        ///     操作试卷的类型（新增，保存，导入）
        /// </summary>
        public PaperEnum PaperEnumType
        {
            get { return _paperEnumType; }
            set
            {
                if (_paperEnumType != value)
                {
                    _paperEnumType = value;
                    RaisePropertyChanged("PaperEnumType");
                }
            }
        }

        /// <summary>
        /// Kept from the first SetResourceInfo call that loads a saved paper. It is used to build
        /// the reference player and to check for a "HomeWork" reserve when choosing the save popup
        /// text.
        /// </summary>
        public ResourceInfo _resourceInfo { get; set; } //试卷所对应的资源信息
        /// <summary>
        /// Baseline for change detection. It is null or has no paperId for a paper that has never
        /// been saved, which IsPaperEdit and Release treat as needing a save. RefreshPaperInfo
        /// replaces it after every successful save.
        /// </summary>
        public PaperModel OldPaper { get; set; } //发布试卷弹出框之前的试卷状态


        /// <summary>
        ///     复选标签内容
        /// </summary>
        public ObservableCollection<PropertyInfoModel> PropertyInfoList
        {
            get
            {
                // On the first read it builds the base teacher properties. Once the backing field
                // is non-null, whether set here, in SetProperty or in SetResourceInfo, later reads
                // return it as is and generate nothing.
                if (_propertyInfoList != null) return _propertyInfoList;
                _propertyInfoList = new ObservableCollection<PropertyInfoModel>();

                // 仅加载科目，版本，年级，学期
                ResourcePropertyControl.GenerateTeacherActionsItemSource(ContextService.AddInDataCtx,
                                                                         ref _propertyInfoList);

                return _propertyInfoList;
            }
            set
            {
                // Comparing by reference means that replacing the collection with a new instance,
                // as SetDefaultShareRange does, raises the notification, while edits made in place
                // do not.
                if (_propertyInfoList == value) return;

                _propertyInfoList = value;

                RaisePropertyChanged("PropertyInfoList");
            }
        }

        public ObservableCollection<PaperLevel> PaperLevelList
        {
            get { return _paperLevelList; }
            set
            {
                if (_paperLevelList == value) return;

                _paperLevelList = value;
                RaisePropertyChanged("paperLevelList");
            }
        }

        public int QuestionErrorNumber
        {
            get { return _questionErrorNumber; }
            set
            {
                if (_questionErrorNumber != value)
                {
                    _questionErrorNumber = value;
                    RaisePropertyChanged("QuestionErrorNumber");
                }
            }
        }

        //参考资源面板显示或隐藏
        private Visibility _referenceVisibility = Visibility.Collapsed;

        public Visibility ReferenceVisibility
        {
            get { return _referenceVisibility; }
            set
            {
                _referenceVisibility = value;
                RaisePropertyChanged("ReferenceVisibility");
            }
        }

        //用于区分智能组卷对应弹出框的属性
        private Visibility _smartOrganizeButtonsVisible = Visibility.Collapsed;

        public Visibility SmartOrganizeButtonsVisible
        {
            get { return _smartOrganizeButtonsVisible; }
            set
            {
                _smartOrganizeButtonsVisible = value;
                RaisePropertyChanged("SmartOrganizeButtonsVisible");
            }
        }

        //用于区分智能出题对应弹出框的属性
        private Visibility _repalceQuestionButtonsVisible = Visibility.Collapsed;

        public Visibility RepalceQuestionButtonsVisible
        {
            get { return _repalceQuestionButtonsVisible; }
            set
            {
                _repalceQuestionButtonsVisible = value;
                RaisePropertyChanged("RepalceQuestionButtonsVisible");
            }
        }

        /// <summary>
        ///     已选择的试题的数量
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
        ///     已选择的试题的分值
        /// </summary>
        public decimal SelectQuestionScoreCount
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
        ///     已选试题信息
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

        //调整发布试卷弹出框中试卷面板大小，发布试卷弹出框试卷面板边框
        private Thickness _paperLayerBorderThickness = new Thickness(0, 0, 0, 0);

        public Thickness PaperLayerBorderThickness
        {
            get { return _paperLayerBorderThickness; }
            set
            {
                _paperLayerBorderThickness = value;
                RaisePropertyChanged("PaperLayerBorderThickness");
            }
        }

        //调整发布试卷弹出框中试卷面板大小，发布试卷弹出框试卷面板 左侧模版面板
        private Thickness _paperLayerMargin = new Thickness(0, 0, 0, 0);

        public Thickness PaperLayerMargin
        {
            get { return _paperLayerMargin; }
            set
            {
                _paperLayerMargin = value;
                RaisePropertyChanged("PaperLayerMargin");
            }
        }

        #region 命令

        /// <summary>
        ///     选择试题命令
        /// </summary>
        public ICommand SelectQuestionCommand { get; set; }

        /// <summary>
        ///     手动选题命令
        /// </summary>
        public ICommand ManualSelectQuestionCommand { get; set; }

        /// <summary>
        ///     保存命令
        /// </summary>
        public ICommand SaveCommand { get; set; }

        /// <summary>
        ///     另存为命令
        /// </summary>
        public ICommand SaveAsCommand { get; set; }

        /// <summary>
        ///     发布试卷命令
        /// </summary>
        public ICommand ReleasePaperCommand { get; set; }

        /// <summary>
        /// 关闭发布试卷弹出框命令
        /// </summary>
        public ICommand CloseCommand { get; set; }

        /// <summary>
        ///     下载命令
        /// </summary>
        public ICommand DownLoadCommand { get; set; }

        /// <summary>
        ///     参考命令
        /// </summary>
        public ICommand ReferenceCommand { get; set; }

        /// <summary>
        ///     修改试题分数命令
        /// </summary>
        private ICommand _editScoreChangedCommand;

        public ICommand EditScoreChangedCommand
        {
            get
            {
                // Created on first access and reused afterwards. It runs the validation below on
                // the score row passed as the command parameter.
                return _editScoreChangedCommand ??
                       (_editScoreChangedCommand = new RelayCommand<object>(EditScoreChangedCommand_Execute));
            }
        }

        #endregion

        #endregion

        /// <summary>
        ///     修改试题分数操作，进行有效性验证
        /// </summary>
        /// <param name="obj"></param>
        private void EditScoreChangedCommand_Execute(object obj)
        {
            // Normalises a score typed into one type row: an empty, non-numeric or out-of-range
            // value becomes "1", and any other value is left as typed. For example, "150" parses
            // to 150, which is above 100, so it becomes "1", while "2.5" passes IsDouble, lies in
            // range and stays. Questions only get the new value when ModifyQuestionsScore runs.
            var data = obj as ModifyQuestionScoreInfo;

            if (data == null)
            {
                return;
            }

            string str = data.QuestionDefaultScore;

            if (!String.IsNullOrEmpty(str))
            {
                if (StringUtils.isNumberic(str) == false && StringUtils.IsDouble(str) == false)
                {
                    data.QuestionDefaultScore = "1";
                    return;
                }

                double dd = Double.Parse(str);

                // Both bounds are inclusive, so "0" and "100" are kept. Double.Parse uses the
                // current culture, so the decimal separator must match it.
                if (dd < 0 || dd > 100)
                {
                    data.QuestionDefaultScore = "1";
                    return;
                }
            }
            else
            {
                data.QuestionDefaultScore = "1";
            }
        }

        #region 构造函数

        public PublishPaperViewModel()
        {
            // Download is allowed until a run-type message or CanDownLoadPaperExecute says
            // otherwise.
            _isAllowDownload = true;

            // Registered with this instance as the recipient token, so switching between online
            // and offline updates the download flag while the dialog lives.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<RunType>(SystemMsg.MSG_RUNTYPE_CHANGED, RunTypeChanged, this);

            // Every CanExecute delegate wired here reads Paper.isAllowEdit, and CanSaveAsExecute
            // also reads Paper.paperId. Paper must therefore be assigned before the view first
            // queries these commands.
            SaveCommand = new RelayCommand(Save, CanSaveExecute);
            SaveAsCommand = new RelayCommand(SaveAs, CanSaveAsExecute);
            ReleasePaperCommand = new RelayCommand(ReleasePaper);
            SelectQuestionCommand = new RelayCommand(SelectQuestion, CanSelectQuestionExecute);
            DownLoadCommand = new RelayCommand(DownLoadPaper, CanDownLoadPaperExecute);
            ReferenceCommand = new RelayCommand(Reference);
        }

        private void RunTypeChanged(RunType runType)
        {
            // Any run type other than Offline allows download.
            _isAllowDownload = (runType != RunType.Offline);
        }

        #endregion

        #region 方法

        /// <summary>
        /// 智能组卷发布试卷弹出框，初始化试卷
        /// </summary>
        /// <param name="questionList"></param>
        public void InitNewPaper(List<JsonModel.Paper.GetPaperInfo.PaperQuestionList> questionList)
        {
            // Wraps the smart-composed questions into a single level with a single unnamed chapter
            // numbered "0" and score "0". It stores that level in PaperLevelList and lets
            // InitNewPaper copy it into Paper. ModifyPaper then shows the level's questions.
            ObservableCollection<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>
                displayQuestions =
                    new ObservableCollection
                        <JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>();
            foreach (JsonModel.Paper.GetPaperInfo.PaperQuestionList question in questionList)
            {
                JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question qs =
                    PublishPaperViewConverter.ConvertQuestion(question);
                // LevelId "1" matches the levelOrder "1" given to the level below. SetLevelInfo,
                // ModifyPaper and SetDisplayQuestions all pair questions with levels by comparing
                // LevelId to levelOrder.
                qs.LevelId = "1"; //智能组卷的试题分层标识从1开始，依次递增
                displayQuestions.Add(qs);
            }

            var publishPaperChapter = new PaperChapter
                                          {
                                              DisplayQuestions = displayQuestions,
                                              paperQuestionList = new List<PaperQuestion>(),
                                              partName = "",
                                              partNo = "0",
                                              partScore = "0"
                                          };

            // The level name is the localized layer label followed by the Numeral member that
            // Enum.Parse finds for the numeric string "1", printed through its ToString.
            var publishPaperLevel = new PaperLevel
                                        {
                                            levelName = LanguageFactory.GetStringByKey("GlobalLanguage_Layer") +
                                                        (Numeral)
                                                        Enum.Parse(typeof (Numeral), (1).ToString(CultureInfo.InvariantCulture)),
                                            levelOrder = "1",
                                            IsEdit = false,
                                            IsSelectLeveled = false,
                                            IsLoadAdd = true,
                                            paperChapterList = new List<PaperChapter>() {publishPaperChapter}
                                        };

            PaperLevelList = new ObservableCollection<PaperLevel> {publishPaperLevel};

            // Order matters: InitNewPaper copies PaperLevelList into Paper.paperLevelList and
            // LevelQuestions, and ModifyPaper then needs paperLevelList[0] to exist so it can fill
            // DisplayQuestions from it.
            InitNewPaper();
            ModifyPaper();
        }

        /// <summary>
        ///     初始化新建试卷，ViewModel第一次被加载，初始化分层数据，
        /// </summary>
        public void InitNewPaper()
        {
            // An existing Paper is reused. Only its creator, LevelQuestions and paperLevelList are
            // replaced, so the title and other fields already set survive.
            if (Paper == null)
            {
                Paper = new PaperModel();
            }

            // 创建人
            IContext context = ContextService.AddInDataCtx;
            // The creator is copied only when the whole login chain is present; otherwise any
            // earlier createUser value stays.
            if (context != null && context.CurrentLoginUser != null && context.CurrentLoginUser.UserInfo != null)
            {
                Paper.createUser = context.CurrentLoginUser.UserInfo.userAccount;
            }

            //所有组卷的试题
            Paper.LevelQuestions = new ObservableCollection<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>();
            //循环创建试卷分层集合
            Paper.paperLevelList = new ObservableCollection<PaperLevel>();
            // Each source level is copied field by field into a new PaperLevel, so
            // Paper.paperLevelList never shares level objects with PaperLevelList. Each copy gets
            // at most one chapter, built from the source's first chapter's name, number and score.
            // The questions of all source chapters are flattened into Paper.LevelQuestions as the
            // same instances, not into that chapter.
            if (PaperLevelList != null && PaperLevelList.Count > 0)
            {
                foreach (PaperLevel item in PaperLevelList)
                {
                    var publishPaperLevel = new PaperLevel();
                    publishPaperLevel.accuracy = item.accuracy;
                    publishPaperLevel.levelOrder = item.levelOrder;
                    publishPaperLevel.levelName = item.levelName;
                    publishPaperLevel.responseRate = item.responseRate;
                    publishPaperLevel.IsEdit = item.IsEdit;
                    publishPaperLevel.IsFirstAdd = item.IsFirstAdd;
                    publishPaperLevel.IsLoadAdd = item.IsLoadAdd;
                    publishPaperLevel.IsSelectLeveled = item.IsSelectLeveled;
                    publishPaperLevel.AccuracyInfo = item.AccuracyInfo;
                    publishPaperLevel.LevelQuestionInfoVisibility = item.LevelQuestionInfoVisibility;
                    publishPaperLevel.paperChapterList = new List<PaperChapter>();
                    Paper.paperLevelList.Add(publishPaperLevel);
                    //当前层的试题
                    if (item.paperChapterList != null && item.paperChapterList.Count > 0)
                    {
                        var paperChapter = new PaperChapter();
                        paperChapter.partName = item.paperChapterList[0].partName;
                        paperChapter.partNo = item.paperChapterList[0].partNo;
                        paperChapter.partScore = item.paperChapterList[0].partScore;
                        publishPaperLevel.paperChapterList.Add(paperChapter);
                        // Numbering runs across all chapters of one level and restarts at 1 for
                        // the next level. For example, chapters holding 2 and 3 questions give
                        // sequences 1 to 5.
                        var index = 0;
                        foreach (PaperChapter chapter in item.paperChapterList)
                        {
                            if (chapter.DisplayQuestions != null && chapter.DisplayQuestions.Count > 0)
                            {
                                foreach (JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question question in chapter.DisplayQuestions)
                                {
                                    index++;
                                    question.questionsequence = index.ToString(CultureInfo.InvariantCulture);
                                    if (question.childquestionlist != null && question.childquestionlist.Count > 0)
                                    {
                                        foreach (JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist childquestion in question.childquestionlist)
                                        {
                                            // Answer and analysis start collapsed for every child
                                            // and parent question, so a freshly built paper opens
                                            // without them shown.
                                            childquestion.AnswerAndAnalysisCtrlVisibility = Visibility.Collapsed;
                                        }
                                    }
                                    question.AnswerAndAnalysisCtrlVisibility = Visibility.Collapsed;
                                    Paper.LevelQuestions.Add(question);
                                }
                            }
                        }
                    }
                }
            }
            //为分层试卷赋值，层级标识和名称
            if (Paper.paperLevelList != null && Paper.paperLevelList.Count > 0)
            {
                // With no levels, SelectPaperLevel keeps whatever value it had before.
                SelectPaperLevel = Paper.paperLevelList[0];
            }
            //更改界面显示已选择的试题
            SetSelectQuestionInfo();
            //设置当前选择层级的属性的值
            SetLevelInfo();
            //隐藏分层页面，切换到试卷页面
            PaperQuestionPageComplete();
        }

        /// <summary>
        ///  修改试卷的分数
        /// </summary>
        internal void ModifyQuestionsScore()
        {
            if (Paper.LevelQuestions != null && Paper.LevelQuestions.Count > 0)
            {
                foreach (var question in Paper.LevelQuestions)
                {
                    if (question.childquestionlist == null || question.childquestionlist.Count <= 0)
                    {
                        foreach (var q in QuestionList)
                        {
                            if (question.typelevel == q.QuestionId)
                            {
                                if (question.typelevel != "4")
                                {
                                    question.defaultscore = Convert.ToDouble(q.QuestionDefaultScore);
                                }
                                else
                                {
                                    // Example: a row score of "1" and answers with sequenceno 1,
                                    // 1, 2, 3 form three groups, so the question scores 3.
                                    var cards = question.answerlist.Select(a => a).GroupBy(a => a.sequenceno).ToArray();
                                    question.defaultscore = Convert.ToDouble(q.QuestionDefaultScore) * cards.Count();
                                }

                                // Set whenever a row matched, even if the new score equals the old
                                // one. That is enough for SavePaper to accept a score-only save.
                                IsEditScore = true;

                                break;
                            }
                        }
                        // Questions without children skip the child summing below. QuestionList
                        // must be non-null whenever such a question exists, because the loop above
                        // enumerates it.
                        continue;
                    }
                    // A parent's own typelevel row is never applied. Its score is the total of its
                    // children, and a child with no matching row still adds its existing score.
                    // For example, children scored 2 and 3 give the parent 5.
                    double count = 0;
                    foreach (var childquestion in question.childquestionlist)
                    {
                        foreach (var q in QuestionList)
                        {
                            if (childquestion.typelevel == q.QuestionId)
                            {
                                if (childquestion.typelevel != "4")
                                {
                                    childquestion.defaultscore = Convert.ToDouble(q.QuestionDefaultScore);
                                }
                                else
                                {
                                    var cards = childquestion.answerlist.Select(a => a).GroupBy(a => a.sequenceno).ToArray();
                                    childquestion.defaultscore = Convert.ToDouble(q.QuestionDefaultScore) * cards.Count();
                                }
                                IsEditScore = true;

                                break;
                            }
                        }
                        count += childquestion.defaultscore;
                    }
                    question.defaultscore = count;
                }
            }
            // DisplayQuestions holds the shown page's questions from LevelQuestions itself, so the
            // new scores show there without rebuilding it.
            SetSelectQuestionInfo();

        }

        /// <summary>
        /// 初始化修改试卷，ViewModel第一次被加载，初始化分层数据，
        /// </summary>
        public void InitModifyPaper()
        {
            //所有组卷的试题
            Paper.LevelQuestions = new ObservableCollection<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>();

            // Rebuilds the paper's levels from PaperLevelList like InitNewPaper, with some
            // differences. It leaves question sequences, the creator and SelectPaperLevel
            // untouched. It reuses the existing paperLevelList instance and empties it, so views
            // bound to it see the Clear and Add notifications rather than a new collection.
            if (Paper.paperLevelList == null)
            {
                Paper.paperLevelList = new ObservableCollection<PaperLevel>();
            }

            Paper.paperLevelList.Clear();

            if (PaperLevelList != null && PaperLevelList.Count > 0)
            {
                foreach (PaperLevel item in PaperLevelList)
                {
                    var publishPaperLevel = new PaperLevel();
                    publishPaperLevel.accuracy = item.accuracy;
                    publishPaperLevel.levelOrder = item.levelOrder;
                    publishPaperLevel.levelName = item.levelName;
                    publishPaperLevel.responseRate = item.responseRate;
                    publishPaperLevel.IsEdit = item.IsEdit;
                    publishPaperLevel.IsFirstAdd = item.IsFirstAdd;
                    publishPaperLevel.IsSelectLeveled = item.IsSelectLeveled;
                    publishPaperLevel.AccuracyInfo = item.AccuracyInfo;
                    publishPaperLevel.LevelQuestionInfoVisibility = item.LevelQuestionInfoVisibility;
                    publishPaperLevel.IsLoadAdd = item.IsLoadAdd;
                    publishPaperLevel.paperChapterList = new List<PaperChapter>();

                    Paper.paperLevelList.Add(publishPaperLevel);

                    //当前层的试题
                    if (item.paperChapterList != null && item.paperChapterList.Count > 0)
                    {
                        var paperChapter = new PaperChapter();
                        paperChapter.partName = item.paperChapterList[0].partName;
                        paperChapter.partNo = item.paperChapterList[0].partNo;
                        paperChapter.partScore = item.paperChapterList[0].partScore;
                        publishPaperLevel.paperChapterList.Add(paperChapter);

                        foreach (PaperChapter chapter in item.paperChapterList)
                        {
                            if (chapter.DisplayQuestions != null && chapter.DisplayQuestions.Count > 0)
                            {
                                foreach (var question in chapter.DisplayQuestions)
                                {
                                    question.AnswerAndAnalysisCtrlVisibility = Visibility.Collapsed;
                                    if (question.childquestionlist != null && question.childquestionlist.Count > 0)
                                    {
                                        foreach (var designQuestion in question.childquestionlist)
                                        {
                                            designQuestion.AnswerAndAnalysisCtrlVisibility = Visibility.Collapsed;
                                        }
                                    }
                                    Paper.LevelQuestions.Add(question);
                                }
                            }
                        }
                    }
                }
            }
            //为分层试卷赋值，层级标识和名称
            if (
                Paper.paperLevelList.ToList().Where(o => o.IsSelectLeveled).ToList().ToList().Any() &&
                Paper.DisplayQuestions == null) Paper.DisplayQuestions = new ObservableCollection<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>();
            // DisplayQuestions is created only when it is null and some level is flagged as
            // selected; in either case it is then emptied. No level's questions are shown until
            // SetDisplayQuestions or ModifyPaper fills it again.
            Paper.DisplayQuestions.Clear();
            PaperQuestionPageComplete();
            //更改界面显示已选择的试题
            SetSelectQuestionInfo();
            //设置当前选择层级的属性的值
            SetLevelInfo();

        }

        /// <summary>
        ///     设置属性值（科目，教材，年级，学期,知识目录,章节）
        /// </summary>

        public void SetProperty()
        {
            // 基本属性：科目，教材，年级，学期
            // 知识目录
            // 章节
            if (ContextService.AddInDataCtx == null ||
                ContextService.AddInDataCtx.CurrentCourseware == null ||
                string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.bookId) ||
                string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.catalogId))
            {
                // Nothing happens unless a courseware with both a bookId and a catalogId is open.
                // Otherwise knowledge points, and then chapters, are appended to the property list
                // without checking for entries already there, so a second call adds them again.
                return;
            }

            // Making the backing field non-null here means a later read of PropertyInfoList will
            // not generate the base subject, edition, grade and term items. Those appear only if
            // the getter had already built them before this call.
            if (_propertyInfoList == null)
            {
                _propertyInfoList = new ObservableCollection<PropertyInfoModel>();
            }

            // 知识目录
            ObservableCollection<JsonModel.Question.Knowledgelist> knowledgeList =
                ImportQuestionPropertyUpdate.GetKnowledgeList(
                    ContextService.AddInDataCtx.CurrentCourseware.bookId,
                    ContextService.AddInDataCtx.CurrentCourseware.catalogId);

            List<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.TeachingMaterialInfo>
                teachingMaterialInfoList =
                ImportQuestionPropertyUpdate.GetTeachingMaterialInfo(
                    ContextService.AddInDataCtx.CurrentCourseware.bookId,
                    ContextService.AddInDataCtx.CurrentCourseware.catalogId);

 
            string coursewareSchoolSection = ContextService.AddInDataCtx.CurrentCourseware.schoolSection;
            string coursewareSubjectId = ContextService.AddInDataCtx.CurrentCourseware.subjectId;

            string selectedSchoolSection = "";
            // Both selections start as empty strings, so with no matching property selected they
            // stay empty and the knowledge condition below fails.
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SectionFactor, ref selectedSchoolSection);

            string selectedSubjectId = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SubjectFactor, ref selectedSubjectId);

            //当前课件和当前选择的属性值中的  学段和科目是一致的情况下才添加该课件知识目录和知识点和章节
            if (!string.IsNullOrEmpty(coursewareSchoolSection) && !string.IsNullOrEmpty(coursewareSubjectId)
                && !string.IsNullOrEmpty(selectedSchoolSection) && !string.IsNullOrEmpty(selectedSubjectId)
                && selectedSchoolSection.Equals(coursewareSchoolSection)
                && coursewareSubjectId.Equals(selectedSubjectId)
                && knowledgeList != null && knowledgeList.Any())
            {
                // Knowledge points are added only when the courseware's section and subject are
                // both non-empty and equal the selected ones, and the service returned at least
                // one point. Each becomes a KnowledgeFactor entry keyed by the knowledge id.
                foreach (JsonModel.Question.Knowledgelist knowledge in knowledgeList)
                {
                    var knowledgeProp = new PropertyInfoModel
                    {
                        DictId = knowledge.knowledgeId,
                        DictName = knowledge.knowledgeName,
                        PropertyFactor = PropertyFactorEnum.KnowledgeFactor
                    };
                    _propertyInfoList.Add(knowledgeProp);
                }
            }

            // Chapters are added whether or not the section and subject match. Each one shows as
            // the material name and the chapter name joined by "/", for example "Book A/Unit 1",
            // and each material's chapterlist must be non-null.
            if (teachingMaterialInfoList != null && teachingMaterialInfoList.Any())
            {
                foreach (JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.TeachingMaterialInfo material in teachingMaterialInfoList)
                {
                    foreach (JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.ChapterInfo chapter in material.chapterlist)
                    {
                        var info = new PropertyInfoModel();
                        info.BookId = material.teachingmaterialid;
                        info.BookName = material.teachingmaterialname;
                        info.ChapterName = chapter.chaptername;
                        info.DictId = chapter.chapterid;
                        info.DictName = material.teachingmaterialname + "/" + chapter.chaptername;
                        info.PropertyFactor = PropertyFactorEnum.ChapterFactor;
                        _propertyInfoList.Add(info);
                    }
                }
            }
        }

        /// <summary>
        ///     更改发布试卷弹出框中内容的显示（已选择试题）
        /// </summary>
        public void SetSelectQuestionInfo()
        {
            //左侧 已选择试题信息重新计算
            var questions = new List<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>();
            // Recomputes everything the left summary shows from Paper.LevelQuestions: the count
            // and score total, the per-type score rows, the per-type summary text and the error
            // count. For example, top-level questions scored 2, 2 and 5 give a count of 3 and a
            // total of 9. Child scores are not added here, because a parent's score already holds
            // their sum after ModifyQuestionsScore.
            SelectQuestionCount = 0;
            SelectQuestionScoreCount = decimal.Zero;
            SelectQuestionInfo = "";
            decimal scoreTotal = decimal.Zero;
            if (Paper.LevelQuestions != null && Paper.LevelQuestions.Count > 0)
            {
                foreach (var question in Paper.LevelQuestions)
                {
                    questions.Add(question);
                    // The double score is cast to decimal, which throws OverflowException for
                    // values outside decimal's range.
                    scoreTotal = scoreTotal + (decimal)question.defaultscore;
                }
            }
            SelectQuestionCount = questions.Count;
            SelectQuestionScoreCount = scoreTotal;

            QuestionTypeList = new List<string>();
            // GetQuestionTypeList appends to the QuestionTypeList field, which is why the field is
            // replaced with a new list just before this call.
            GetQuestionTypeList(questions);

            // A score typed for a type stays on its rebuilt row, so a later pass does not put it
            // back to the default.
            var typedScores = QuestionList == null ? new Dictionary<string, string>() : QuestionList.ToDictionary(o => o.QuestionId, o => o.QuestionDefaultScore);
            // The typed scores are captured before the collection is emptied. When it already
            // exists it is cleared in place rather than replaced. ToDictionary would throw on a
            // duplicate QuestionId, but the rows built below are one per distinct type, so keys
            // stay unique.
            if (QuestionList == null)
            {
                QuestionList = new ObservableCollection<ModifyQuestionScoreInfo>();
            }
            else
            {
                QuestionList.Clear();
            }
            if (QuestionTypeList != null)
            {
                foreach (string s in QuestionTypeList)
                {
                    // The dictionary lookup only supplies the display name for the summary text.
                    // The summary reads list[0], so every type that has top-level questions needs
                    // a QUESTION_TYPE_LEVEL entry with that value.
                    List<DictInfo> list = BusinessLaunchCommonFactory.GetInstance()
                                                                     .GetDictionaryConstValueService().GetAllDictionary()
                                                                     .Where(o => o.dictTypeId == "QUESTION_TYPE_LEVEL" && o.dictValue == s).ToList();

                    var modifyQuestionScoreInfo = new ModifyQuestionScoreInfo();
                    // Types not listed here get no row: the new object is never added, so
                    // ModifyQuestionsScore later leaves such questions with their existing score.
                    // The typed-score lookup and the summary text below still run for them.
                    switch (s)
                    {
                        case "1":
                            modifyQuestionScoreInfo.QuestionName = LanguageFactory.GetStringByKey("GlobalLanguage_SingleOption");
                            modifyQuestionScoreInfo.QuestionId = "1";
                            modifyQuestionScoreInfo.QuestionOtherName = LanguageFactory.GetStringByKey("GlobalLanguage_Question1");
                            // These are the per-type starting scores shown in the edit list. A
                            // score typed for the type before replaces them below.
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
                    if (typedScores.ContainsKey(s))
                        modifyQuestionScoreInfo.QuestionDefaultScore = typedScores[s];
                    // Only top-level questions of this type are counted, so a type that appears
                    // only on child questions gets a score row but no summary entry. For example,
                    // two questions of type "1" and one of type "5" add two segments, with counts
                    // 2 and 1, each followed by six spaces.
                    List<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> typeQuestions = questions.Where(o => o.typelevel == s).ToList();
                    if (typeQuestions.Count > 0)
                        SelectQuestionInfo += string.Format("{0}：{1}" + LanguageFactory.GetStringByKey("GlobalLanguage_Question1") + "      ", list[0].dictName, typeQuestions.Count());
                }
            }

            // The setter has no equality check, so assigning the collection to itself raises
            // PropertyChanged for QuestionList after the in-place edits above.
            QuestionList = QuestionList;
            //判断试题是否有错误
            QuestionErrorNumber = 0;
            // Errors are counted only over the pending TempQuestionList, not over all questions in
            // the paper. With nothing pending, the count is 0.
            if (TempQuestionList != null && TempQuestionList.Count > 0)
            {
                foreach (var qs in TempQuestionList)
                {
                    List<string> errors = PublishPaperValidation.QuestionDetailValidation(qs);
                    if (errors != null && errors.Count > 0)
                    {
                        QuestionErrorNumber++;
                    }
                }
            }
        }

        /// <summary>
        ///     获取已组卷的试题类型列表
        /// </summary>
        private void GetQuestionTypeList(
            List<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> questions)
        {
            // Keeps the first occurrence of each typelevel, with a parent's type listed before its
            // children's types. For example, a parent of type "5" with children "1" and "4",
            // followed by a question of type "1", gives "5", "1", "4".
            foreach (JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question question in questions)
            {
                if (!QuestionTypeList.Contains(question.typelevel))
                {
                    QuestionTypeList.Add(question.typelevel);
                }
                if (question.childquestionlist != null)
                {
                    foreach (JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist childQuestion in question.childquestionlist)
                    {
                        if (!QuestionTypeList.Contains(childQuestion.typelevel))
                        {
                            QuestionTypeList.Add(childQuestion.typelevel);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     设置已选择的层级的数量等信息
        /// </summary>
        public void SetLevelInfo()
        {
            // Writes each level's question count and accuracy text, then picks the panel border
            // and margin. For example, levels "1" and "2" with questions whose LevelIds are 1, 1
            // and 2 show counts 2 and 1. With no levels at all, nothing changes, including the
            // layout values.
            if (Paper == null || Paper.paperLevelList == null || Paper.paperLevelList.Count <= 0)
            {
                return;
            }
            foreach (PaperLevel item in Paper.paperLevelList)
            {
                // The count defaults to 0, so each level still shows 0 questions when the paper
                // has none.
                item.SelectQuestionNumber = string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_Question1s"), 0);
                item.AccuracyInfo = string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_AccuracyOfObjective"), item.accuracy);
                if (Paper.LevelQuestions != null && Paper.LevelQuestions.Count > 0)
                {
                    List<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> questions = Paper.LevelQuestions.Where(o => o.LevelId == item.levelOrder)
                                                                                                                            .ToList();
                    item.SelectQuestionNumber = string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_Question1s"), questions.Count);
                    item.AccuracyInfo = string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_AccuracyOfObjective"), item.accuracy);
                }
            }

            //设置组卷面板的大小和组卷面板的左侧模版模块的间距
            PaperLayerBorderThickness = new Thickness(0, 0, 0, 0);
            PaperLayerMargin = new Thickness(0, 0, 0, 0);
            // Both conditions below apply the same values. The bordered layout, using WPF's left,
            // top, right and bottom order (0,1,1,0) with a -1 top margin, is used when there is
            // more than one level, or one level whose IsLoadAdd is false. Otherwise both values
            // stay zero.
            if (Paper.paperLevelList.Count > 1)
            {
                PaperLayerBorderThickness = new Thickness(0, 1, 1, 0);
                PaperLayerMargin = new Thickness(0, -1, 0, 0);
            }
            //判断是否显示中间对的竖线，当显示“添加新层级”时或层级数大于1时
            if (Paper.paperLevelList.Count == 1 && !Paper.paperLevelList[0].IsLoadAdd)
            {
                PaperLayerBorderThickness = new Thickness(0, 1, 1, 0);
                PaperLayerMargin = new Thickness(0, -1, 0, 0);
            }
        }

        /// <summary>
        ///     个人资源的时候将相关的资源放入，保存使用
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // There are three cases. When Reserve already holds a PaperModel, nothing is done.
            // Without details, a new paper is started. With GetPaperInfoResp details, a saved
            // paper is loaded. Details of any other type are ignored, and resourceInfo itself must
            // not be null.
            if (resourceInfo.AddInfo != null && resourceInfo.AddInfo.Reserve is PaperModel)
            {

            }
            else
            {
                // The generated title is the test-paper label followed by the local date as
                // yyyyMMdd and the 24-hour time as HHmm, so a paper started at 14:07 ends in
                // "-1407".
                if (resourceInfo.ResourceDetails == null)
                {
                    //新建试卷
                    resourceInfo.Title = LanguageFactory.LanguageKeys.GlobalLanguage_TestPaper + "-" +
                                         DateTime.Now.ToString("yyyyMMdd") + "-" + DateTime.Now.ToString("HHmm");
                    // InitNewPaper runs first because it may create Paper; the title is written
                    // onto it afterwards.
                    InitNewPaper();
                    Paper.title = resourceInfo.Title;
                    PaperEnumType = PaperEnum.Add;
                }
                else
                {
                    if (resourceInfo.ResourceDetails is JsonModel.Paper.GetPaperInfo.GetPaperInfoResp)
                    {
                        var getPaperinfoResp = resourceInfo.ResourceDetails as JsonModel.Paper.GetPaperInfo.GetPaperInfoResp;
                        // An empty paper list returns early and leaves Paper and OldPaper as they
                        // were.
                        if (getPaperinfoResp.paperList == null || getPaperinfoResp.paperList.Count <= 0)
                            return;

                        // The first assignment is replaced at once by the converted paper.
                        // OldPaper comes from a second conversion of the same response and is the
                        // baseline that SavePaper, Release and IsPaperEdit compare against.
                        Paper = new PaperModel();
                        Paper = PublishPaperViewConverter.ConvertAddModifyPaper(getPaperinfoResp.paperList[0], false);

                        // 将修改试卷之前的状态保存到OldPaper中
                        // 说明： 用于发布试卷弹出框中的Release方法中，判断是否需要重新保存出一个试卷副本
                        OldPaper = PublishPaperViewConverter.ConvertAddModifyPaper(getPaperinfoResp.paperList[0],false);

                        // 初始化属性项
                        if (_propertyInfoList == null)
                        {
                            _propertyInfoList = new ObservableCollection<PropertyInfoModel>();
                        }
                        // Properties are generated from the saved paper's own share, section,
                        // grade, term and subject. Because the backing list is now non-null, the
                        // lazy PropertyInfoList getter will not add the base teacher items
                        // afterwards.
                        ResourcePropertyControl.GenerateItemSourceByFactors(Paper.share, Paper.paragraphId,
                                                                            Paper.grade, Paper.term, Paper.subjectId,
                                                                            ref _propertyInfoList);


                        // ModifyPaper needs the converted paper to contain at least one level and
                        // non-null LevelQuestions and DisplayQuestions.
                        ModifyPaper();

                        //更改界面显示已选择的试题
                        SetSelectQuestionInfo();
                        //更改界面层级显示内容
                        SetLevelInfo();
                        // Only the first loaded resource is kept; later calls with a different
                        // resource leave _resourceInfo unchanged.
                        if (_resourceInfo == null)
                        {
                            _resourceInfo = resourceInfo;
                        }
                        IResourcePlayerService control = PlayerFactory.GetResourceLoader(resourceInfo,
                                                                                  ResourceEnvironment.System,
                                                                                  ResourceShowType.Local, null,
                                                                                  ResourceFlowEnum.PAPER_REFERENCE);
                        // The reference panel is shown only when the player reports at least one
                        // window. Otherwise the visibility is left as it was, not reset to
                        // Collapsed.
                        if (control.GetWinCount() >= 1)
                            ReferenceVisibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        ///     加载模版修改试卷
        /// </summary>
        public void ModifyPaper()
        {
            //设置分层面板默认选择为第一层试卷
            SelectPaperLevel = Paper.paperLevelList[0];

            //总层级大于1
            if (Paper.paperLevelList.Count > 1)
            {
                //进入组卷页面为第二页（加载试卷第二页），显示右侧层级导航条领域
                Paper.LayerSettingVisibility = Visibility.Visible;
                //设置加载的分层数等信息
                SetRightLeveledInfo(Paper, Paper.paperLevelList[0], Paper.paperLevelList);
            }
            else //第一次新建试题的情况
            {
                // A single level is marked as first-added and load-added. SetLevelInfo reads
                // IsLoadAdd to choose the layout, and SavePaper reads it when building the error
                // message. With several levels, the navigation bar text was set above from the
                // first level instead.
                Paper.paperLevelList[0].IsFirstAdd = true;
                Paper.paperLevelList[0].IsLoadAdd = true;
            }
            //获取分层试卷中的试题
            List<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> options =
                Paper.LevelQuestions.Where(o => o.LevelId == Paper.paperLevelList[0].levelOrder)
                     .ToList();
            // DisplayQuestions is cleared in place and refilled with the LevelQuestions whose
            // LevelId equals the first level's levelOrder. For example, with levelOrder "1",
            // questions on level "2" stay hidden. Unlike SetDisplayQuestions, sequences are not
            // renumbered here.
            Paper.DisplayQuestions.Clear();
            foreach (JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question y in options)
            {
                Paper.DisplayQuestions.Add(y);
            }
            foreach (PaperLevel l in Paper.paperLevelList)
            {
                // All flags are cleared before the first level is set, so exactly one level is
                // marked as selected afterwards.
                l.IsSelectLeveled = false;
            }
            Paper.paperLevelList[0].IsSelectLeveled = true;
        }

        /// <summary>
        /// 设置试卷中已选择的试题验证查询条件之外的试题
        /// </summary>
        public void SetSelectLayerQuestionFunction()
        {
            // Only the questions shown for the current level are sent, not those of every level,
            // and an empty display sends nothing. Ids are collected as they are, so unsaved
            // questions contribute null or empty ids.
            if (Paper == null || Paper.DisplayQuestions == null || Paper.DisplayQuestions.Count <= 0)
            {
                return;
            }
            var questionId = new List<string>();
            foreach (var question in Paper.DisplayQuestions)
            {
                questionId.Add(question.questionid);
            }
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                ResourceSearchMsg.MSG_SELECTEDQUESTIONES, questionId);
        }


        /// <summary>
        ///     导入试题解析
        /// </summary>
        /// <param name="paperModel">带试题试卷</param>
        public void ImportQuestion(PaperModel paperModel)
        {
            // Import mode must be set first, because ChangQuestionTypeLevel, ChangTemplateQuestion
            // and SavePaper branch on it. The passed model becomes Paper directly, without a copy.
            PaperEnumType = PaperEnum.Import;
            Paper = paperModel;

            // 将试题字段模型，从平台资源字段文件，转换成本地AI资源字段文件
            TempQuestionList = new List<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>();
            foreach (JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question y in Paper.LevelQuestions)
            {
                JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question newQuestiont =
                    PaperQuestionConvert.QuestionDetailConvertQuestionDetail(y);

                // 将试题中的扩展字段地址 毫米 转换 像素
                PaperHelp.SetImageMillimetreConvertPixel(newQuestiont);

                // TempQuestionList ends up with one converted entry per LevelQuestions entry, in
                // the same order. SavePaper later maps saved ids back to LevelQuestions by
                // questioncode.
                TempQuestionList.Add(newQuestiont);
            }

            // ModifyPaper fills DisplayQuestions first so that ChangTemplateQuestion can also
            // update the shown questions. The summary and level info are then recomputed from the
            // updated questions.
            ModifyPaper();

            // 如果当前课件的封面地址 章节地址 教材地址对应的学段和科目 和 本地选择的学段 科目 一致，
            // 则需要将导入的试题的学段和科目替换成当前学段和科目
            // 章节和知识点 需要随LevelQuestions 导入是转换时处理
            ChangQuestionTypeLevel();

            // Only pending questions without a questionid receive the selected section and subject
            // and are revalidated. The same is done to the matching questions in LevelQuestions
            // and DisplayQuestions.
            ChangTemplateQuestion();

            //更改界面显示已选择的试题
            SetSelectQuestionInfo();

            //更改界面层级选择所对应的试题信息
            SetLevelInfo();

            //隐藏层级页面，显示试卷页面
            PaperQuestionPageComplete();
        }

        /// <summary>
        ///     隐藏层级所在页面，显示试卷所在页面
        /// </summary>
        public void PaperQuestionPageComplete()
        {
            // The message carries no payload; whoever listens for it switches the dialog from the
            // level page to the paper page.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_PAPERQUERYPAGECOMPLETE);
        }

        /// <summary>
        ///     组卷中已试题的统计
        /// </summary>
        /// <param name="questions"></param>
        public void ComputerQuestionNum(
            ObservableCollection<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> questions)
        {
            // Builds the paper's type summary. It writes the formatted total of question count and
            // summed score, then appends label plus count and a comma for each typelevellabelid
            // group, and finally removes the last comma. For example, scores 2, 2 and 5 with
            // labels A, A, B give the message formatted with 3 and 9, followed by "A2,B1". A null
            // or empty list yields an empty string.
            if (questions == null || questions.Count <= 0)
            {
                Paper.QuetsionTypeNum = string.Empty;
                return;
            }
            double totalScore = 0;
            foreach (JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question question in questions)
            {
                totalScore += question.defaultscore;
            }
            Paper.QuetsionTypeNum = string.Format(PaperLanguageFactory.LanguageKeys.msg_SelQuestionsTotal, questions.Count,
                                                  totalScore);

            // Groups follow the order in which each label id first appears in the list.
            IGrouping<string, JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>[] sc
                = (from s in questions
                   select s
                   into a
                   group a by a.typelevellabelid).ToArray();

            foreach (
                IGrouping<string, JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> item in
                    sc)
            {
                List<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> list =
                    questions.Where(o => o.typelevellabelid == item.Key).ToList();
                if (list.Count <= 0)
                {
                    return;
                }
                Paper.QuetsionTypeNum += list[0].typelevellabelname + list.Count + ",";
            }
            // This removes the final character, which is the comma appended after the last group.
            Paper.QuetsionTypeNum = Paper.QuetsionTypeNum.Substring(0, Paper.QuetsionTypeNum.Length - 1);
        }

        /// <summary>
        ///     选择试题的方法
        /// </summary>
        public void SelectQuestion()
        {
        }

        public bool CanSelectQuestionExecute()
        {
            // Only the exact string "0" blocks selection; any other value, including null, allows
            // it.
            if (Paper.isAllowEdit == "0")
            {
                return false;
            }
            return true;
        }

        #region 保存

        /// <summary>
        ///     保存试卷
        /// </summary>
        public void Save()
        {
            //修改为：点击保存按钮后
            if (PaperEditValidate.IsQuestionEditStats(Paper))
            {
                // A question still open in the editor blocks the save and shows a prompt;
                // otherwise the paper is saved with the plain Save type.
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"),
                                      MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            SavePaper(SaveTypeEnum.Save);
        }

        public bool CanSaveExecute()
        {
            if (Paper.isAllowEdit == "0")
            {
                return false;
            }
            // Saving is disabled for a non-editable paper and for a saved paper created by another
            // user, compared case-insensitively, so creator "T01" and login "t01" count as the
            // same user. A paper with no id can always be saved. A non-empty createUser requires a
            // current login user.
            if (!string.IsNullOrEmpty(Paper.createUser) && Paper.createUser.ToLower() != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.ToLower() && !string.IsNullOrEmpty(Paper.paperId))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 定义保存试卷接口
        /// </summary>
        /// <param name="saveType">保存类型</param>
        /// <param name="isDownload">是否来自下载</param>
        /// <param name="saveAsShareRange">SaveAs 专用 共享范围</param>
        /// <returns></returns>
        private bool SavePaper(SaveTypeEnum saveType, bool isDownload = false, string saveAsShareRange = "")
        {
            // Only becomes true once the platform accepts the add or modify request. It decides
            // what the catch block returns, and the method's return value.
            bool result = false;

            try
            {
                #region 获取基础属性设置
                // The selected properties are written onto Paper before validation, so validation
                // and the request both use the dialog's current choices. The same local values are
                // also passed to the import update below.
                string share = "";
                    ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.RangeFactor, ref share);
                Paper.share = share;
                string paragraphId = "";
                    ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SectionFactor, ref paragraphId);
                Paper.paragraphId = paragraphId;
                string subjectId = "";
                    ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SubjectFactor, ref subjectId);
                Paper.subjectId = subjectId;
                string grade = "";
                    ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.GradeFactor, ref grade);
                Paper.grade = grade;
                string term = "";
                    ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.TermFactor, ref term);
                Paper.term = term;
                #endregion

                #region 验证
                #region 验证试卷信息是否完整
                // A failed validation stops the save here without any message from this method.
                if (PaperValidate.Validate(Paper, false) == false)
                {
                    return false;
                }
                #endregion

                // 验证试题的学段，科目是否有变化
                if (PaperEnumType == PaperEnum.Import)
                {
                    // The callback runs before the knowledge and chapter entries are read, so any
                    // entries it adds to the property list are included in the import update.
                    if (GetChapterAndKnowledgeAction != null)
                    {
                        GetChapterAndKnowledgeAction.Invoke();
                    }

                    List<PropertyInfoModel> knowledgeList = new List<PropertyInfoModel>();
                    ResourcePropertyControl.GetKnowledge(PropertyInfoList, PropertyFactorEnum.KnowledgeFactor,
                        ref knowledgeList);

                    List<PropertyInfoModel> teachingMaterialList = new List<PropertyInfoModel>();
                    ResourcePropertyControl.GetChapter(PropertyInfoList, PropertyFactorEnum.ChapterFactor,
                        ref teachingMaterialList);

                    // 发布试卷弹出框 导入试题 的时候 先判断选择的 知识点和章节或试题的学段和科目有无变化，
                    // 如果有需要同步到导入的试题中
                    ImportQuestionPropertyUpdate.UpdateQuestionProperty(share, paragraphId, subjectId, grade, term,
                        knowledgeList, TempQuestionList, teachingMaterialList);
                }

                #region 判断试卷是否发生改变
                // 修改 试题未增加，未删除的情况下，如果试卷属性没有被改变，则提示信息
                if (saveType != SaveTypeEnum.SaveAs && OldPaper != null && !string.IsNullOrEmpty(OldPaper.paperId) &&
                    !PaperEditValidate.IsPaperEdit(OldPaper, this.Paper, PropertyInfoList, false, true))
                {
                    // 如果试题对象为空或者试题为0 并且没有修改属性
                    if (TempQuestionList == null || TempQuestionList.Count <= 0)
                    {
                        // This point is reached only for a non-SaveAs save of an already saved
                        // paper that IsPaperEdit reports as unchanged and that has no pending
                        // questions. It then shows the no-modification popup and stops, unless
                        // ModifyQuestionsScore has marked a score edit.
                        if (!IsEditScore)
                        {
                            MsgBoxService.ShowPopupMsg(
                                                   LanguageFactory.GetStringByKey("GlobalLanguage_NoModificationsPaper"), true);
                            return false;
                        }
                    }
                }
                #endregion

                // 接口方法，保存试题
                if (TempQuestionList != null && TempQuestionList.Count > 0)
                {
                    // Each pending question is revalidated and gets its error icon and tooltip
                    // reset. Error lines are joined with CRLF, so errors "a" and "b" give
                    // "a\r\nb\r\n". The first invalid question stops the whole save, before any
                    // attachment is uploaded.
                    foreach (var qs in TempQuestionList)
                    {
                        List<string> err = PublishPaperValidation.QuestionDetailValidation(qs);
                        qs.ErrImageVisibility = Visibility.Collapsed;
                        qs.ErrToolTip = "";
                        if (err != null && err.Count > 0)
                        {
                            qs.ErrImageVisibility = Visibility.Visible;
                            foreach (string s in err)
                            {
                                qs.ErrToolTip += s + "\r\n";
                            }
                        }

                        if (qs.ErrImageVisibility == Visibility.Visible)
                        {
                            // The message names the level whose levelOrder equals the question's
                            // LevelId; when no level matches, a generic message is shown instead.
                            List<PaperLevel> levels =
                                Paper.paperLevelList.Where(o => o.levelOrder == qs.LevelId).ToList();
                            if (levels.Count > 0)
                            {
                                if (Paper.paperLevelList.Count >= 1 || (Paper.paperLevelList.Count == 1 && !Paper.paperLevelList[0].IsLoadAdd))
                                    MsgBoxService.ShowMsg(string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_QuestionHasErrors"), levels[0].levelName),
                                                         MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            }
                            else
                            {
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_QuestionSomethingWrong"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            }
                            return false;
                        }
                    }

                    //上传试题附件
                    foreach (JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question qs in TempQuestionList)
                    {
                        // Attachments are uploaded one question at a time. A failure stops the
                        // save, and uploads that already succeeded are not undone.
                        if (!PaperHelp.QuestionUploadFile(qs))
                        {
                            return false;
                        }
                    }

                    // The batch save must return one id per pending question. For example, three
                    // pending questions and two ids stop the save.
                    List<string> questionIds = PaperHelp.BatchQuestionSave(TempQuestionList);
                    if (questionIds == null || questionIds.Count <= 0 || questionIds.Count != TempQuestionList.Count)
                    {
                        return false;
                    }

                    // After an import, the refresh of the question resource list is posted to the
                    // dispatcher. An exception while posting is logged and does not fail the save.
                    if (PaperEnumType == PaperEnum.Import)
                    {
                        try
                        {
                            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
                            DispatcherUtils.BeginInvoke(() =>
                            {
                                //试题资源刷新，添加到试题资源中
                                iMsgr.GetMessanger().
                                    NotifyColleagues(ResourceSearchMsg.MSG_REFUSHQUESTION);
                            });
                        }
                        catch (Exception ex)
                        {
                            Log.Write(Log.LogType.Error, ex.StackTrace, "导入试题成功无法刷新试题列表", "");
                        }
                    }

                    // Id i goes to the first question in LevelQuestions whose questioncode equals
                    // pending question i's code. This relies on the returned ids following the
                    // order of TempQuestionList. For example, pending codes A and B with ids x and
                    // y give the question coded A the id x.
                    for (int i = 0; i < questionIds.Count; i++)
                    {
                        List<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> q = Paper.LevelQuestions.Where(o => o.questioncode == TempQuestionList[i].questioncode).ToList();
                        if (q.Count > 0)
                        {
                            q[0].questionid = questionIds[i];
                        }
                    }
                }
                #endregion

                #region 组装并保存

                // Clearing paperId sends SaveAs down the add branch below, and the current user
                // becomes the creator of the copy.
                if (saveType == SaveTypeEnum.SaveAs)
                {
                    Paper.paperId = "";
                    Paper.createUser = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                }

                // The share range chosen in the save-as dialog replaces the property value, but
                // only for SaveAs and only when it is non-empty.
                if (!string.IsNullOrEmpty(saveAsShareRange) && saveType == SaveTypeEnum.SaveAs)
                {
                    Paper.share = saveAsShareRange;
                }

                // A null creator is normalised to "", which the isSaveAs check treats as no other
                // creator.
                Paper.createUser = string.IsNullOrEmpty(Paper.createUser) ? "" : Paper.createUser;
                // True for a saved paper created by another user, compared case-sensitively here.
                // For example, paperId "p1", creator "t02" and login "t01" give true, so the paper
                // is added as a new one instead of being modified.
                bool isSaveAs = !string.IsNullOrEmpty(Paper.paperId) && Paper.createUser != "" && Paper.createUser != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;

                #region 保存试卷动作
                // New papers and other users' papers go through the add request, with id, code and
                // version cleared and source set to "1". The platform's returned id, code and word
                // path then replace the local ones.
                if (string.IsNullOrEmpty(Paper.paperId) || isSaveAs)
                {
                    var addMyPapeReq = PaperConvert.GetSavePaper(Paper, PropertyInfoList, false);
                    addMyPapeReq.paper.paperId = null;
                    addMyPapeReq.paper.paperCode = null;
                    addMyPapeReq.paper.version = "";
                    addMyPapeReq.paper.source = "1";
                    JsonModel.Paper.AddMyPaper.AddMyPaperResp addMyPaperResp;
                    if (
                        !(
                            BusinessLaunchCommonFactory.GetInstance().
                                                        GetJsonDataService<JsonModel.Paper.AddMyPaper.AddMyPapeReq
                                                            ,
                                                            JsonModel.Paper.AddMyPaper.AddMyPaperResp>()
                                                        .GetJsonData(addMyPapeReq, out addMyPaperResp, true)))
                    {
                        // On failure, the response is expected to carry serverResult. Its message
                        // is shown, its code and message are logged, and the save returns false.
                        MsgBoxService.ShowMsg(addMyPaperResp.serverResult.resultMessage,
                                              MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        Log.Write(Log.LogType.Error, "试卷保存失败",
                                  string.Format("平台返回信息：code={0} message={1}",
                                                addMyPaperResp.serverResult.resultCode,
                                                addMyPaperResp.serverResult.resultMessage), "");
                        return false;
                    }
                    Paper.paperId = addMyPaperResp.paperId;
                    Paper.paperCode = addMyPaperResp.paperCode;
                    Paper.wordPath = addMyPaperResp.wordPath;

                    result = true;

                    // Only Save and SaveAs show a success popup, and only when the save was not
                    // triggered by a download; a Release save stays silent. A "HomeWork" reserve
                    // gets the plain success text instead of the save-to-question-bank text.
                    if (saveType == SaveTypeEnum.Save || saveType == SaveTypeEnum.SaveAs)
                    {
                        #region 保存试卷成功提示
                        if (!isDownload)
                        {

                            //当作业创建时，只出现保存试卷成功，不出现保存至题库
                            if (_resourceInfo != null && _resourceInfo.AddInfo != null && _resourceInfo.AddInfo.Reserve != null && _resourceInfo.AddInfo.Reserve.ToString() == "HomeWork")
                            {
                                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Paper_PaperSaveSuccess"),
                                                    LanguageFactory.GetStringByKey("Paper_PaperSaveSuccess"),
                                                    MessageImage.Success, false);
                            }
                            else
                            {
                                MsgBoxService.ShowPopupMsg(
                                                    LanguageFactory.LanguageKeys.GlobalLanguage_SaveAndAddToQuestionBank,
                                                    LanguageFactory.LanguageKeys.GlobalLanguage_SaveAndAddToQuestionBank,
                                                    MessageImage.Success, false);
                            }
                        }
                        #endregion
                    }

                    // 没有试题修改情况下，清除缓存试题
                    if (TempQuestionList == null)
                    {
                        TempQuestionList = new List<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>();
                    }

                    // Pending questions are cleared once saved, so later IsPaperEdit and Release
                    // checks no longer count them as changes.
                    TempQuestionList.Clear();                                       

                    #region 试卷部署到课件中，将试卷添加到课中
                    // An open courseware also gets the new paper added to its resource list.
                    if (ContextService.AddInDataCtx.CurrentCourseware != null)
                    {
                        AddResourceToCourseware();
                    }
                    #endregion
                }
                else
                {
                    // 修改 接口
                    JsonModel.Paper.ModifyPaper.ModifyMyPaperReq modifyMyPaperReq = PaperConvert.GetSaveModifyPaper(Paper, PropertyInfoList, false);

                    JsonModel.Paper.ModifyPaper.ModifyMyPaperResp modifyMyPaperResp;
                    if (
                        !(BusinessLaunchCommonFactory.GetInstance().
                                                      GetJsonDataService<JsonModel.Paper.ModifyPaper.ModifyMyPaperReq,
                                                          JsonModel.Paper.ModifyPaper.ModifyMyPaperResp>().
                                                      GetJsonData(modifyMyPaperReq, out modifyMyPaperResp, true)))
                    {
                        MsgBoxService.ShowMsg(modifyMyPaperResp.serverResult.resultMessage,
                                              MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        Log.Write(Log.LogType.Error, "试卷修改失败",
                                   string.Format("平台返回信息：code={0} message={1}",
                                                 modifyMyPaperResp.serverResult.resultCode,
                                                 modifyMyPaperResp.serverResult.resultMessage), "");
                        return false;
                    }

                    // The modify branch is the only place that resets IsEditScore. Only the plain
                    // Save type shows its success popup.
                    result = true;

                    IsEditScore = false;

                    if (saveType == SaveTypeEnum.Save)
                    {
                        MsgBoxService.ShowPopupMsg(
                                               LanguageFactory.GetStringByKey("GlobalLanguage_PaperModifySuccessfully"),
                                               LanguageFactory.GetStringByKey("GlobalLanguage_PaperModifySuccessfully"),
                                               MessageImage.Success, false);
                    }
                    Paper.paperId = modifyMyPaperResp.paperId;
                    Paper.paperCode = modifyMyPaperResp.paperCode;
                    Paper.wordPath = modifyMyPaperResp.wordPath;

                    // 没有试题修改情况下，清除缓存试题
                    if (TempQuestionList == null)
                    {
                        TempQuestionList = new List<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>();
                    }

                    TempQuestionList.Clear();

                    #region 试卷部署到课件中，将试卷添加到课中
                    // An open courseware gets its existing paper entry updated instead of a new
                    // one being added.
                    if (ContextService.AddInDataCtx.CurrentCourseware != null)
                    {
                        ModifyResourceToCourseware();
                    }
                    #endregion
                }
                #endregion

                #endregion

            }
            catch (Exception ex)
            {
                // A failure before the platform accepted the paper returns false. An exception
                // after acceptance, for example in a popup or a courseware step, is only logged,
                // and the method continues with the post-save steps and returns true.
                Log.Write(Log.LogType.Error, ex.StackTrace, "试卷保存失败", "");
                if (!result)
                {
                    return false;
                }
            }

            // After a SaveAs, the chosen share range is written back into the property list and
            // the completion callback receives the new title.
            if (saveType == SaveTypeEnum.SaveAs)
            {
                #region 处理SaveAs共享范围
                SetDefaultShareRange(saveAsShareRange);
                #endregion

                if (PaperSaveAsComplete != null)
                {
                    PaperSaveAsComplete(Paper.title);
                }
            }
            // Release saves skip this refresh here; the publish dialog's close handler refreshes
            // instead.
            if (saveType != SaveTypeEnum.Release)
            {
                #region 保存后无论是否发布都需要刷新
                RefreshPaperInfo();
                #endregion
            }
            // Every failure path has already returned, so these refresh broadcasts go out only
            // after the platform accepted the paper.
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();

            messangerService.GetMessanger().NotifyColleagues(ResourceSearchMsg.MSG_REFUSHQUESTION);

            messangerService.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE);

            messangerService.GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHHOMEWORKLIST);


            return result;
        }

        #region 另存为

        /// <summary>
        ///     试卷 另存为
        /// </summary>
        public void SaveAs()
        {
            //修改为：点击保存按钮后
            if (PaperEditValidate.IsQuestionEditStats(Paper))
            {
                // Blocked while a question is still being edited. The dialog is owned by the
                // service's window when one is available.
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"),
                                      MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            SaveAsDialog saveAsDialog = new SaveAsDialog
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = null
            };
            if (OwnWindowService != null)
            {
                saveAsDialog.Owner = OwnWindowService.GetOwnWindow();
            }
            saveAsDialog.SetMaxLength(DefaultMaxLength);
            saveAsDialog.SetShareControlVisibility(Visibility.Visible);
            ObservableCollection<ShareInfo> rangeList;
            InitShareRange(out rangeList);
            saveAsDialog.SetShareData(rangeList);
            string name = Paper.title;
            Paper.title = name;
            // The dialog proposes the current title followed by "-" and the counterpart label.
            // Unless it is cancelled, the entered name becomes the title and the chosen share
            // range goes to SavePaper.
            var dr = saveAsDialog.ShowDialog(GetSaveAsDiagTitle(),
                                             GetSaveAsDefaultName(), null, null);
            if (dr.Status != SaveAsStatus.Cancel)
            {
                Paper.title = dr.Name;
                SavePaper(SaveTypeEnum.SaveAs, false, dr.Share);
            }
        }

        /// <summary>
        /// 初始化共享范围数据
        /// </summary>
        /// <param name="rangeList"></param>
        private void InitShareRange(out ObservableCollection<ShareInfo> rangeList)
        {
            // Personal is always offered. School is offered when the user belongs neither to a
            // district nor under one, and is checked for school users. District is offered when
            // the user's parent is a district or the upload-share config equals "1", and is
            // checked for district users. A current login user is required. For example, a school
            // user with the config set to "1" sees Personal, School (checked) and District.
            rangeList = new ObservableCollection<ShareInfo>();
            UserInfo _user = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
            rangeList.Add(new ShareInfo()
            {
                DictName = LanguageFactory.LanguageKeys.GlobalLanguage_Personal,
                DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.Private),
                DictId = EnumUtils.EnumToString(AddResourceShareingEnum.Private),
                IsChecked = false
            }); //个人
            if (!_user.isParentOrgTypeDistrict && !_user.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.OrgTypeDistrict)))
            {
                rangeList.Add(new ShareInfo()
                {
                    DictName = LanguageFactory.LanguageKeys.GlobalLanguage_School,
                    DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.School),
                    DictId = EnumUtils.EnumToString(AddResourceShareingEnum.School),
                    IsChecked = _user.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.School))
                }); //校内
            }
            if (_user != null && !string.IsNullOrEmpty(_user.orgType))
            {
                string uploadShareType =
                    BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigNecessaryValue(
                        JsonModel.Enum.ConfigKeyEnum.CloudEducationallow_UploadSchareType);
                if (_user.isParentOrgTypeDistrict || (!string.IsNullOrEmpty(uploadShareType) && uploadShareType.Equals("1")))
                {
                    rangeList.Add(new ShareInfo()
                    {
                        DictName = LanguageFactory.LanguageKeys.GlobalLanguage_District,
                        DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.Organization),
                        DictId = EnumUtils.EnumToString(AddResourceShareingEnum.Organization),
                        IsChecked = _user.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.OrgTypeDistrict))
                    }); //区域
                }
            }
        }

        public bool CanSaveAsExecute()
        {
            // Save-as needs a paper that already has a platform id and is editable.
            if (String.IsNullOrEmpty(Paper.paperId))
            {
                return false;
            }
            if (Paper.isAllowEdit == "0")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取另存为试卷默认名称
        /// </summary>
        /// <returns></returns>
        public string GetSaveAsDefaultName()
        {
            return Paper.title + "-" + LanguageFactory.LanguageKeys.GlobalLanguage_Counterpart;
        }

        /// <summary>
        /// 获取另存为试卷对话框标题
        /// </summary>
        /// <returns></returns>
        public string GetSaveAsDiagTitle()
        {
            return LanguageFactory.GetStringByKey("GlobalLanguage_SaveAsPaper");
        }

        /// <summary>
        /// 根据另存为后的试卷共享范围，处理 发布试卷界面和属性栏 的共享范围
        /// </summary>
        /// <param name="shareValue"></param>
        private void SetDefaultShareRange(string shareValue)
        {
            // Rebuilds the share options and looks for the one whose DictValue equals shareValue.
            // When found, it replaces the first RangeFactor entry in a copy of the property list.
            // When nothing matches, the property list is left untouched.
            ObservableCollection<ShareInfo> rangeList;
            InitShareRange(out rangeList);
            if (rangeList == null || !rangeList.Any())
            {
                return;
            }

            // Reading PropertyInfoList here may build the base teacher items if the backing list
            // does not exist yet.
            List<PropertyInfoModel> propertyList = PropertyInfoList.ToList();

            List<ShareInfo> shareList;

            // 必要判断
            if (PropertyInfoList != null)
            {
                List<PropertyInfoModel> shareProperties =
                    PropertyInfoList.ToList().Where(o => o.PropertyFactor == PropertyFactorEnum.RangeFactor)
                                    .ToList();
                if (shareProperties.Any())
                {
                    // Only the first RangeFactor entry is removed, so at most one share entry is
                    // swapped.
                    propertyList.Remove(shareProperties[0]);
                }
            }
            shareList = rangeList.ToList().Where(o => o.DictValue == shareValue).ToList();

            if (shareList.Any())
            {
                PropertyInfoModel teachingSubjectProp = new PropertyInfoModel
                {
                    PropertyFactor = PropertyFactorEnum.RangeFactor,
                    DictValue = shareList[0].DictValue,
                    DictName = shareList[0].DictName,
                    DictId = shareList[0].DictId
                    
                };
                if (PropertyInfoList != null)
                {
                    propertyList.Add(teachingSubjectProp);
                    // Assigning a new collection instance makes the setter raise PropertyChanged
                    // for the whole list.
                    PropertyInfoList = propertyList.ToObservableCollection();
                }
            }
        }

        #endregion

        #endregion

        #region 发布试卷

        /// <summary>
        /// 发布试卷
        /// </summary>
        public void ReleasePaper()
        {
            GC.Collect();

            //修改为：点击保存按钮后
            if (PaperEditValidate.IsQuestionEditStats(Paper))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"),
                                      MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            // Publishing needs the platform, so offline mode stops here with a prompt, after the
            // edit-state check.
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), MsgButton.OK,
                                      LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            Release(); //发布试卷
        }

        public void Release()
        {
            #region 判定是保存副本，还是直接发布试卷

            // A saved paper is saved again before publishing only when it changed or has pending
            // questions; another user's paper is then saved as the current user's copy. An
            // unchanged saved paper is published without saving. A paper with no id is always
            // saved first. Any failed save stops the publish.
            if (OldPaper != null && !string.IsNullOrEmpty(OldPaper.paperId))
            {
                // 此处为了替代IsModify需要更改复制体的属性才能判断修改属性
                if (PaperEditValidate.IsPaperEdit(OldPaper, Paper, PropertyInfoList, false, true) ||
                    (TempQuestionList != null && TempQuestionList.Count > 0))
                {
                    // 判断 编辑状态 公开状态
                    // 不允许编辑则不允许发布
                    if (Paper.isAllowEdit == "0")
                    {
                        MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_PaperCannotModify, MsgButton.OK,
                                              LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return;
                    }
                    //保存后修改试卷为当前人创建的才会再次修改，如果是保存后未修改，则下次发布的时候还会生成一次新的，修改时已经处理。
                    if (Paper.createUser != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                    {
                        // The copy gets a new paperId, which AssignPaperReqSet later sends as the
                        // paper to publish.
                        if (!SavePaper(SaveTypeEnum.SaveAs))
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (Paper.isAllowEdit != "0" && !SavePaper(SaveTypeEnum.Release))
                        {
                            return;
                        }
                    }
                }
            }
            else
            {
                if (!SavePaper(SaveTypeEnum.Release))
                {
                    return;
                }
            }
            #endregion
            // The publish window is owned by the service's window when available, otherwise by the
            // application's main window.
            Window otherWindow = Application.Current.MainWindow;
            if (OwnWindowService != null)
            {
                otherWindow = OwnWindowService.GetOwnWindow();    
            }

            //获取是否设置了自动分组
            bool isLayeredSet = GetSettingAutoGroup();

            HotType hotType = HotType.Exercise;
           
            // The settings handler enables the layered-group option according to the paper module
            // config and always enables immediate error collection. Submitting runs
            // group_SubmitEvent, and closing re-reads the paper.
            new PublicService(ContextService.AddInDataCtx, hotType, LanguageFactory.GetStringByKey("Paper_Publish"))
            {
                SetCfgHandle = (send, e) =>
                {
                    //作业或试卷 显示设置分层页面
                    e.SystemCfg.IsLayeredSetEnable = isLayeredSet;
                    e.SystemCfg.ErrQueCollectNowEnable = true;
                },
                SubmitHandle = group_SubmitEvent,
                CloseAction = group_Close //返回后隐藏作业条件设置页面，展示试卷页面
            }.PrepareCenterNormalPush(otherWindow, null);
        }

        /// <summary>
        /// submit事件（班级服务中点击提交按钮发生）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void group_SubmitEvent(object sender, SubmitArgs args)
        {
            // Builds the request for the class chosen in the publish window, checks the time
            // limit, then calls the assign service and reports the result.
            GetAssignPaperReq req = new GetAssignPaperReq();

            AssignPaperReqSet(args.CurrentClass, req);

            #region 此处判定当前时间如果超过班级希望完成时间，且限制答题时间将导致发布失败，需要拦截，给出提示
            bool isTimeError = false;
            foreach(PublishClassInfo classInfo in req.publishClassInfoList)
            {
                if (classInfo.isTimeLimit == "1" && !string.IsNullOrEmpty(classInfo.finishTime))
                {
                    // The finish time is parsed with the current culture and compared with the
                    // service's current time. For example, a finish time 30 minutes ahead with a
                    // 45-minute answer duration is rejected. A finish time already past is not
                    // rejected here.
                    TimeSpan ts = Convert.ToDateTime(classInfo.finishTime) - BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                    if (ts.TotalMinutes > 0 && (ts.TotalMinutes < (double)classInfo.answerDuration))
                    {
                        isTimeError = true;
                        break;
                    }
                }
            }
            if (isTimeError)
            {
                MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CompletionTimeCreate, MsgButton.OK,
                                      LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                // Marks the submit as cancelled for the publish window before returning.
                args.IsCancer = true;
                return;
            }            
            #endregion

            GetAssignPaperResp getAssignPaperResp;
            // On failure, codes 121323 and -1 show the server's own message; any other code shows
            // the generic release-failed text. On success, the record list refresh carries the
            // paper id.
            if (
                !(
                    BusinessLaunchCommonFactory.GetInstance().
                                                GetJsonDataService<GetAssignPaperReq, GetAssignPaperResp>().
                                                GetJsonData(req, out getAssignPaperResp, true)))
            {
                //分发试卷失败
                if (getAssignPaperResp.serverResult.resultCode == 121323)
                {
                    //试题信息不完整
                    MsgBoxService.ShowMsg(getAssignPaperResp.serverResult.resultMessage,
                                          MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                if (getAssignPaperResp.serverResult.resultCode == -1)
                {
                    //其他异常返回
                    MsgBoxService.ShowMsg(getAssignPaperResp.serverResult.resultMessage,
                                            MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_PaperReleasedFailed,
                                      MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            MsgBoxService.ShowPopupMsg(PaperLanguageFactory.LanguageKeys.Paper_PaperReleasedSuccessfully,
                                    PaperLanguageFactory.LanguageKeys.Paper_PaperReleasedSuccessfully,
                                       MessageImage.Success, false);
            //发布作业后刷新作业列表
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHRECORDLIST, req.paperId);
        }

        public void AssignPaperReqSet(ReleaseClass releaseClass, GetAssignPaperReq rootObj)
        {
            // The request targets a single class with fixed flags: not in class, publish type "2",
            // exit allowed, note hidden. Auto-group comes from the module config read again here.
            // Course and teacher ids are filled in only when the context supplies them.
            rootObj.paperId = Paper.paperId;
            rootObj.isInClass = "0";
            rootObj.publishType = "2";
            rootObj.canExit = "1";
            rootObj.showNote = "0";
            rootObj.isAutoGroup = GetSettingAutoGroup() ? "1" : "0";
            if (ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.CurrentCourseware != null)
            {
                rootObj.courseId = ContextService.AddInDataCtx.CurrentCourseware.courseHourId;
            }
            if (ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.CurrentLoginUser != null &&
                ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null)
            {
                rootObj.teacherId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            }
            rootObj.publishClassInfoList = new List<PublishClassInfo>();

            var publishClassInfo = new PublishClassInfo();
            publishClassInfo.classId = releaseClass.classId;
            // Each option is sent as a "0" or "1" string, and the finish and release times are
            // sent only when their switches are on.
            publishClassInfo.isTimeLimit = "0";
            publishClassInfo.finishTime = "";
            if (releaseClass.FinishedTimeEnable)
            {
                publishClassInfo.isTimeLimit = "1";
                publishClassInfo.finishTime = releaseClass.FinishedTime;
            }

            publishClassInfo.isTimeRelease = "0";
            publishClassInfo.timeReleaseTime = "";
            if (releaseClass.ReleaseTimeEnable)
            {
                publishClassInfo.isTimeRelease = "1";
                publishClassInfo.timeReleaseTime = releaseClass.ReleaseTime;
            }

            publishClassInfo.canReSubmit = "0";
            if (releaseClass.AllowRepeatSumbit)
            {
                publishClassInfo.canReSubmit = "1";
            }

            publishClassInfo.isAllowEval = "0";
            if (releaseClass.AllowRank)
            {
                publishClassInfo.isAllowEval = "1";
            }

            publishClassInfo.errorCollectionFlag = releaseClass.ErrQueCollectNow ? "1" : "0";
            // In group mode, only checked groups that have students count. Their checked students
            // are listed, and the group ids are joined with commas. For example, g1 with s1
            // checked and s2 not, plus g2 with s3 checked, gives students s1 and s3 and groupIds
            // "g1,g2". A null groupIds concatenates as empty on the first pass.
            if (releaseClass.AllowGroup)
            {
                publishClassInfo.studentIdList = new List<string>();
                if (releaseClass.Groups != null)
                {
                    //发布制定的组以及制定组下的学生
                    List<ReleaseGroup> prepareGroups =
                        releaseClass.Groups.Where(o => o.IsChecked && o.Students != null && o.Students.Count > 0)
                                    .ToList();
                    if (prepareGroups.Count > 0)
                    {
                        foreach (ReleaseGroup prepareGroup in prepareGroups)
                        {
                            List<StudentInfoBase> students = prepareGroup.Students.Where(o => o.IsChecked).ToList();
                            foreach (StudentInfoBase student in students)
                            {
                                publishClassInfo.studentIdList.Add(student.studentId);
                            }
                            publishClassInfo.groupIds = publishClassInfo.groupIds + prepareGroup.groupId + ",";
                        }
                        if (!string.IsNullOrEmpty(publishClassInfo.groupIds))
                        {
                            //去掉结尾的逗号
                            publishClassInfo.groupIds = publishClassInfo.groupIds.Substring(
                                0, publishClassInfo.groupIds.Length - 1);
                        }
                    }
                }
            }
            else
            {
                // Without groups, every checked student in every group is listed, whether or not
                // the group itself is checked.
                publishClassInfo.studentIdList = new List<string>();
                if (releaseClass.Groups != null)
                {
                    foreach (ReleaseGroup prepareGroup in releaseClass.Groups)
                    {
                        if (prepareGroup.Students != null && prepareGroup.Students.Count > 0)
                        {
                            foreach (StudentInfoBase student in prepareGroup.Students)
                            {
                                if (student.IsChecked)
                                {
                                    publishClassInfo.studentIdList.Add(student.studentId);
                                }
                            }
                        }
                    }
                }
            }

            rootObj.publishClassInfoList.Add(publishClassInfo);

            // The duration is set after the object was added to the list; it is the same instance,
            // so the request carries it. The submit handler's time check reads this value.
            if (releaseClass.LimitMinEnable)
            {
                publishClassInfo.answerDuration = releaseClass.LimitMin;
            }
        }

        /// <summary>
        /// 获取是否设置了自动分组选项值，默认为 false
        /// </summary>
        /// <returns></returns>
        public bool GetSettingAutoGroup()
        {
            bool result = false;

            // Returns true only when the paper module's function settings hold the group-student
            // entry, that entry is non-null, and its IsLoad is set.
            ModuleConfigModel model = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.A_Paper];

            if (model != null && model.FunctionSettings != null && model.FunctionSettings.ContainsKey(FunctionKey.小组同学设置))
            {
                ConfigModelBase configModelBase = model.FunctionSettings[FunctionKey.小组同学设置];

                result = configModelBase != null && configModelBase.IsLoad;
            }

            return result;
        }

        private void group_Close(object sender, EventArgs e)
        {
            // Closing the publish window re-reads the paper, which covers the refresh that
            // SavePaper skips for Release saves.
            RefreshPaperInfo();
        }
        #endregion

        #region 下载

        /// <summary>
        ///     下载试卷 zip格式
        /// </summary>
        public void DownLoadPaper()
        {
            //如果发现试卷编辑后下载，此时Paper.wordPath有值，且试卷未进行保存操作
            if (IsPaperEdit())
            {
                // An edited or never-saved paper is saved first, with isDownload set so no success
                // popup appears. The word path is then fetched again from the platform, and the
                // download stops with a prompt when it is empty. A failed save ends the download
                // silently.
                if (SavePaper(SaveTypeEnum.Save, true))
                {
                    //目的是保存后Paper.wordPath获取不到，重新获取
                    if (string.IsNullOrEmpty(GetWordPath()))
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg104"), MsgButton.OK,
                                       LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return;
                    }
                    else
                    {
                        Paper.wordPath = GetWordPath();
                    }
                }
                else
                {
                    return;
                }
            }
            // 判断WordPath是否为空，如果为空，则电话后台查询试卷信息GetPaperInfoReq，重新获取准确的试卷地址
            if (string.IsNullOrEmpty(Paper.wordPath))
            {
                // An unchanged paper with no stored path also asks the platform before giving up.
                if (string.IsNullOrEmpty(GetWordPath()))
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg104"), MsgButton.OK,
                                      LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                else
                {
                    Paper.wordPath = GetWordPath();
                }
            }

            ResourceInfo resource = new ResourceInfo();
            resource.Id = Paper.paperId;
            resource.No = Paper.resourceCode;
            resource.Title = Paper.title;

            resource.UriInfo = new ResourceUriInfo();
            resource.UriInfo.IsAllowLocalDownload = true;
            // The remote address is resolved from the stored relative path or file id, and the
            // file extension is taken from that address.
            resource.UriInfo.RemoteUri = ServerUriService.GetServerUriByRelativePathOrFileId(Paper.wordPath, null);

            resource.TypeInfo = new ResourceTypeInfo();
            resource.TypeInfo.FileExtension = FileUtils.GetFileExtNonePoint(resource.UriInfo.RemoteUri);
            resource.TypeInfo.TypeHot = HotType.Exercise;
            resource.TypeInfo.TypeFile = FormatType.Normal;
            resource.SubContentType = "60005";

            // The download itself is done by whoever handles the local-download message; this
            // method only queues the task.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(LocalDownloadMsg.MSG_ADDLOCALDOWNLOADTASK, resource);
            return;
        }

        public bool CanDownLoadPaperExecute()
        {
            // The flag is recomputed on every query: download is off for a non-editable paper or
            // in offline mode, and on otherwise.
            if (Paper.isAllowEdit == "0" || ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                _isAllowDownload = false;
            }
            else
            {
                _isAllowDownload = true;
            }
            return _isAllowDownload;
        }

        /// <summary>
        /// 调用服务获取最新的试卷下载地址
        /// </summary>
        /// <returns></returns>
        private string GetWordPath()
        {
            // Returns "" when the call fails or returns no paper; otherwise it returns the first
            // paper's wordPath, which may itself be empty.
            IService<JsonModel.Paper.GetPaperInfo.GetPaperInfoReq, JsonModel.Paper.GetPaperInfo.GetPaperInfoResp> perfect =
                            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<JsonModel.Paper.GetPaperInfo.GetPaperInfoReq,
                                JsonModel.Paper.GetPaperInfo.GetPaperInfoResp>();

            JsonModel.Paper.GetPaperInfo.GetPaperInfoReq getPerfactInfoReq =
                new JsonModel.Paper.GetPaperInfo.GetPaperInfoReq { paperId = Paper.paperId };

            JsonModel.Paper.GetPaperInfo.GetPaperInfoResp getPaperInfoResp;
            string errorResult;
            bool result = perfect.GetJsonData(getPerfactInfoReq, out getPaperInfoResp, out errorResult, true);

            if (result == false || getPaperInfoResp == null || getPaperInfoResp.paperList == null ||
                getPaperInfoResp.paperList.Count <= 0)
            {
                return "";
            }

            return getPaperInfoResp.paperList[0].wordPath;
        }
        #endregion

        /// <summary>
        /// 在选择完个人作业之后使用
        /// </summary>
        private void RefreshPaperInfo()
        {
            //平台返回数据获取数据实例化PaperModel
            IService<JsonModel.Paper.GetPaperInfo.GetPaperInfoReq, JsonModel.Paper.GetPaperInfo.GetPaperInfoResp> perfect =
                            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<JsonModel.Paper.GetPaperInfo.GetPaperInfoReq, JsonModel.Paper.GetPaperInfo.GetPaperInfoResp>();

            JsonModel.Paper.GetPaperInfo.GetPaperInfoReq getPerfactInfoReq =
                new JsonModel.Paper.GetPaperInfo.GetPaperInfoReq { paperId = Paper.paperId };

            JsonModel.Paper.GetPaperInfo.GetPaperInfoResp getPaperInfoResp;
            // On success, the first returned paper supplies the id, code, word path and download
            // flag. Its question list replaces the local question codes, and it becomes the new
            // OldPaper baseline. When the call fails, nothing changes. A successful response must
            // contain at least one paper.
            if (perfect.GetJsonData(getPerfactInfoReq, out getPaperInfoResp, true))
            {
                Paper.paperId = getPaperInfoResp.paperList[0].paperId;
                this.Paper.paperCode = getPaperInfoResp.paperList[0].paperCode;
                this.Paper.wordPath = getPaperInfoResp.paperList[0].wordPath;
                this.Paper.isAllowDownload = getPaperInfoResp.paperList[0].isAllowDownload;
                //更新试题ID
                var questions = PublishPaperViewConverter.GetPaperQuestionList(getPaperInfoResp.paperList[0]);

                if (questions != null && questions.Count > 0)
                {
                    PublishPaperViewConverter.ReplacePaperQuestionCode(Paper, questions);

                }

                // 将发布试卷成功之后，总体试卷模型Paper 复制给 原始试卷作为比对
                OldPaper = PublishPaperViewConverter.ConvertAddModifyPaper(getPaperInfoResp.paperList[0],false);

                // Only non-empty question ids go into the opened-paper message.
                // SetSelectLayerQuestionFunction then separately sends the ids of the questions
                // currently displayed.
                if (this.Paper.LevelQuestions != null && this.Paper.LevelQuestions.Count > 0)
                {
                    List<string> questionId = new List<string>();
                    foreach (var question in this.Paper.LevelQuestions)
                    {
                        if (!string.IsNullOrEmpty(question.questionid))
                        {
                            questionId.Add(question.questionid);
                        }
                    }
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                ResourceSearchMsg.MSG_OPENEDPAPER, questionId);

                    SetSelectLayerQuestionFunction();
                }
            }
            GC.Collect();
        }

        /// <summary>
        ///     设置已选层级的信息：已选层级选题数量,已选层级名称
        ///     版本迭代2.3.1
        ///     指定打开试卷分层的情况下打开已选层级为需跳转的层级，仅适用于
        ///     1.试卷是新加载的，所以已选层级已经走了一遍加载方法，为了界面右下角显示内容相对应
        ///     2.是否选择已选层级始终只能保证是一个层级
        /// </summary>
        /// <param name="paper">层级试卷</param>
        /// <param name="paperLevel">已选层级</param>
        /// <param name="paperLevels">所有层级</param>
        public void SetRightLeveledInfo(PaperModel paper, PaperLevel paperLevel, ObservableCollection<PaperLevel> paperLevels)
        {
            // Sets the navigation text: "Done" plus the level's name for the last level, otherwise
            // "AdvanceTo" plus the next level's name. For example, with levels A, B and C, B gives
            // AdvanceTo “C” and C gives Done “C”. The percent is the level's accuracy, or "0" when
            // that is empty. paperLevel must be an element of paperLevels.
            if (paper == null)
            {
                return;
            }
            int startIndex = paperLevels.IndexOf(paperLevel);
            if ((startIndex + 1) >= paperLevels.Count)
            {
                paper.BackHierarchyName = LanguageFactory.LanguageKeys.GlobalLanguage_Done + "“" + paperLevel.levelName + "”";
            }
            else
            {
                paper.BackHierarchyName = LanguageFactory.LanguageKeys.GlobalLanguage_AdvanceTo + "“" + paperLevels[startIndex + 1].levelName + "”";
            }
            paper.Percent = paperLevel.accuracy;

            if (string.IsNullOrEmpty(paperLevels[startIndex].accuracy))
            {
                // 解决层级导航器准确率为空时，后面的显示%问题
                paper.Percent = "0";
            }
        }

        /// <summary>
        ///     设置已选层级的信息：已选层级选题数量,已选层级名称
        /// </summary>
        /// <param name="paperLevel">已选层级</param>
        /// <param name="paperLevels">所有层级</param>
        public void SetRightLeveledInfo(PaperLevel paperLevel, ObservableCollection<PaperLevel> paperLevels)
        {
            // Same as the overload above, but always writes to this.Paper.
            if (this.Paper == null)
            {
                return;
            }
            int startIndex = paperLevels.IndexOf(paperLevel);
            if ((startIndex + 1) >= paperLevels.Count)
            {
                this.Paper.BackHierarchyName = LanguageFactory.LanguageKeys.GlobalLanguage_Done + "“" + paperLevel.levelName + "”";
            }
            else
            {
                this.Paper.BackHierarchyName = LanguageFactory.LanguageKeys.GlobalLanguage_AdvanceTo + "“" + paperLevels[startIndex + 1].levelName + "”";
            }
            this.Paper.Percent = paperLevel.accuracy;

            if (string.IsNullOrEmpty(paperLevels[startIndex].accuracy))
            {
                // 解决层级导航器准确率为空时，后面的显示%问题
                this.Paper.Percent = "0";
            }
        }

        /// <summary>
        ///     为试卷创建当前所选层级下的试卷
        ///     所有组卷的试题-》已选中的试题 赋值
        /// </summary>
        /// <param name="leveled"></param>
        public void SetDisplayQuestions(string leveled)
        {
            // Refills the shown list in place with the questions whose LevelId equals the given
            // level, then numbers them from 1. For example, three matching questions get sequences
            // "1", "2" and "3" whatever their numbers were before.
            if (this.Paper == null)
            {
                return;
            }
            if (this.Paper.LevelQuestions == null)
            {
                return;
            }
            this.Paper.DisplayQuestions.Clear();

            foreach (JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question qs in this.Paper.LevelQuestions)
            {
                if (qs.LevelId == leveled)
                {
                    this.Paper.DisplayQuestions.Add(qs);
                }
            }
            if (this.Paper.DisplayQuestions.Count > 0)
            {
                ComputeQuestionSequence(Paper.DisplayQuestions);
            }
        }

        /// <summary>
        ///     重新计算组卷中试题的序号
        /// </summary>
        /// <param name="questions"></param>
        public void ComputeQuestionSequence(ObservableCollection<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> questions)
        {
            // Sequences restart at 1 on every call, so they reflect the questions' current order
            // in the given list.
            for (int i = 0; i < questions.Count; i++)
            {
                questions[i].questionsequence = (i + 1).ToString();
            }
        }

        /// <summary>
        ///     试题重命名
        /// </summary>
        /// <param name="newName"></param>
        public void Rename(string newName)
        {
            // Only the in-memory title changes; it reaches the platform on the next save.
            this.Paper.title = newName;
        }


        #region 功能1:双击重命名

        /// <summary>
        ///     重命名
        /// </summary>
        private Visibility _renameVisiable;

        public Visibility RenameVisiable
        {
            get { return _renameVisiable; }
            set
            {
                _renameVisiable = value;
                RaisePropertyChanged("RenameVisiable");
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// 来自课件的课，试卷发布后，添加到课中
        /// </summary>
        private void AddResourceToCourseware()
        {
            // The content number prefers paperCode and falls back to paperId when there is no
            // code. The add message is posted to the dispatcher, and an exception while posting is
            // only logged.
            JsonModel.ResourceOperate.getResourceList.resource res = new JsonModel.ResourceOperate.getResourceList.resource();

            res.resourcesName = Paper.title;
            res.contentNo = string.IsNullOrEmpty(Paper.paperCode) ? Paper.paperId : Paper.paperCode;
            res.subContentType = "60005";
            res.resourcesId = Paper.paperId;
            res.resourcesType = "2"; //2试卷 3作业 4报告；


            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                DispatcherUtils.BeginInvoke(() =>
                {
                    //添加到课件资源列表中
                    iMsgr.GetMessanger().
                        NotifyColleagues(AddinService.Message.SystemMsg.MSG_ADDRESOURCE, res);
                });
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace, "无法添加试卷到课件资源列表中", "");
            }
        }

        /// <summary>
        /// 来自课件的课，试卷保存后，修改课中的试卷
        /// </summary>
        private void ModifyResourceToCourseware()
        {
            JsonModel.ResourceOperate.getResourceList.resource res = new JsonModel.ResourceOperate.getResourceList.resource();

            // Unlike the add path, contentNo takes paperCode with no fallback and no resourcesType
            // is set. The edit message is posted the same way.
            res.contentNo = Paper.paperCode;
            res.resourcesName = Paper.title;
            res.subContentType = "60005";
            res.resourcesId = Paper.paperId;


            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                DispatcherUtils.BeginInvoke(() =>
                {
                    //修改课件资源列表中的试卷
                    iMsgr.GetMessanger().
                        NotifyColleagues(AddinService.Message.SystemMsg.MSG_EDITRESOURCE, res);
                });
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace, "无法添加试卷到课件资源列表中", "");
            }
        }

        /// <summary>
        /// 如果当前课件的封面地址 章节地址 教材地址对应的学段和科目 和 本地选择的学段 科目 一致，
        /// 则需要将导入的试题的学段和科目替换成当前学段和科目
        /// </summary>
        public void ChangQuestionTypeLevel()
        {
            //是否导入操作
            if (PaperEnumType != PaperEnum.Import)
            {
                // Runs only in import mode.
                return;
            }

            #region 试题的基本属性

            // 本地修改选择的学段 和 科目
            string selectParagraphid = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SectionFactor, ref selectParagraphid);
            string selectSubjectid = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SubjectFactor, ref selectSubjectid);

            // The update is skipped when the remembered section and subject are non-empty and
            // equal the current selection.
            if (!string.IsNullOrEmpty(paragraphid) && paragraphid.Equals(selectParagraphid) && !string.IsNullOrEmpty(subjectid) && subjectid.Equals(selectSubjectid))
            {
                return;
            }

            #region 发送发布试卷弹出框 学段或科目通知
            // The property-change message is sent even when either value is empty; the update
            // below then stops if either is missing.
            var paragraphAndSubject = new List<string> { selectParagraphid, selectSubjectid };
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().
                NotifyColleagues(PaperMsg.MSG_PROPERTYCHANGE, paragraphAndSubject);
            #endregion

            if (string.IsNullOrEmpty(selectParagraphid) || string.IsNullOrEmpty(selectSubjectid))
            {
                return;
            }

            #endregion

            // The new pair is remembered only when the update reports success, so a failed update
            // is tried again on the next call.
            if (ImportQuestionPropertyUpdate.UpdateQuestionTypeLevel(selectParagraphid, selectSubjectid, TempQuestionList,Paper))
            {
                paragraphid = selectParagraphid;
                subjectid = selectSubjectid;
            }
        }

        /// <summary>
        /// 重新设置模版试题
        /// </summary>
        public void ChangTemplateQuestion(ObservableCollection<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> levelQuestions = null)
        {
            // Works only in import mode while questions are pending. Questions that already have a
            // questionid are left alone.
            if (PaperEnumType == PaperEnum.Import &&
                TempQuestionList != null && TempQuestionList.Count > 0)
            {
                #region 获取试题的属性

                // 本地修改选择的学段 和 科目
                string selectParagraphid = "";
                ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SectionFactor,
                                                    ref selectParagraphid);
                string selectSubjectid = "";
                ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SubjectFactor,
                                                    ref selectSubjectid);

                #endregion

                foreach (JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question qs in TempQuestionList)
                {
                    if (string.IsNullOrEmpty(qs.questionid))
                    {
                        qs.paragraphid = selectParagraphid;
                        qs.subjectid = selectSubjectid;

                        List<string> err = PublishPaperValidation.QuestionDetailValidation(qs);
                        qs.ErrImageVisibility = Visibility.Collapsed;
                        qs.ErrToolTip = "";
                        if (err != null && err.Count > 0)
                        {
                            qs.ErrImageVisibility = Visibility.Visible;
                            foreach (string s in err)
                            {
                                qs.ErrToolTip += s + "\r\n";
                            }
                        }
                    }
                }

                if (this.Paper != null && this.Paper.LevelQuestions != null)
                {
                    SetQuestionProperty(this.Paper.LevelQuestions, selectParagraphid, selectSubjectid);
                }
                if (this.Paper != null && this.Paper.DisplayQuestions != null && this.Paper.DisplayQuestions.Count > 0)
                {
                    SetQuestionProperty(this.Paper.DisplayQuestions, selectParagraphid, selectSubjectid);
                }
            }
        }

        /// <summary>
        /// 设置组卷的试题的属性
        /// </summary>
        public void SetQuestionProperty(ObservableCollection<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> questions, string paragraphid, string subjectid)
        {
            // Questions without a questionid take the given section and subject. Their error icon
            // and tooltip are then rebuilt from fresh validation, joining errors with CRLF.
            foreach (JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question qs in questions)
            {
                if (string.IsNullOrEmpty(qs.questionid))
                {
                    qs.paragraphid = paragraphid;
                    qs.subjectid = subjectid;

                    List<string> err = PublishPaperValidation.QuestionDetailValidation(qs);
                    qs.ErrImageVisibility = Visibility.Collapsed;
                    qs.ErrToolTip = "";
                    if (err != null && err.Count > 0)
                    {
                        qs.ErrImageVisibility = Visibility.Visible;
                        foreach (string s in err)
                        {
                            qs.ErrToolTip += s + "\r\n";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 关闭当前发布试卷弹出框的时候触发
        /// </summary>
        public bool Closing()
        {
            //判断试卷是否需要关闭
            bool isPaperEdit = IsPaperEdit();

            // Returns true to let the dialog close. A non-editable or unchanged paper closes at
            // once. Otherwise the user is asked: Cancel keeps the dialog open, No closes without
            // saving, and Yes saves and closes only if the save succeeded.
            if (Paper.isAllowEdit == "0")
            {
                return true;
            }

            //判断是否关闭
            if (!isPaperEdit)
            {
                return true;
            }


            //询问是否保存试卷提示界面
            MsgResult dr =
                MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_SaveThePaper, MsgButton.YesNoCancel,
                                      LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            switch (dr)
            {
                case MsgResult.Cancel:
                    return false;
                case MsgResult.No:
                    return true;
                default:
                    //修改为：点击保存按钮后
                    if (PaperEditValidate.IsQuestionEditStats(Paper))
                    {
                        MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_SaveQuestionBeingEdited,
                            MsgButton.OK, "");
                        return false;
                    }

                    //保存试卷
                    string copyTitle = LanguageFactory.LanguageKeys.GlobalLanguage_TestPaper + "_" +
                                       DateTime.Now.ToString("yyyyMMdd") + "-" + DateTime.Now.ToString("HHmm") + "-" +
                                       LanguageFactory.LanguageKeys.GlobalLanguage_Counterpart;
                    // Another user's paper, compared case-insensitively, is saved as a copy under
                    // a generated title: the test-paper label, the date as yyyyMMdd, the time as
                    // HHmm, then the counterpart label. The user's own paper is saved in place.
                    if (!string.IsNullOrEmpty(Paper.createUser) &&
                        Paper.createUser.ToLower() != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.ToLower())
                    {
                        SaveAsDialog saveAsDialog = new SaveAsDialog();
                        saveAsDialog.SetMaxLength(DefaultMaxLength);
                        var dr1 = saveAsDialog.ShowDialog(LanguageFactory.LanguageKeys.GlobalLanguage_SaveAs,
                                                          copyTitle, null, null);
                        Paper.title = dr1.Name;
                        if (dr1.Status != SaveAsStatus.Cancel)
                        {
                            if (SavePaper(SaveTypeEnum.SaveAs))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        if (SavePaper(SaveTypeEnum.Save))
                        {
                            return true;
                        }
                    }
                    return false;
            }
        }

        /// <summary>
        /// 判断主界面打开的试卷是否进行过修改
        /// </summary>
        public bool IsPaperEdit()
        {
            // A paper without a saved baseline always counts as edited. Otherwise it counts as
            // edited when PaperEditValidate reports a change, using a different flag pair from the
            // one SavePaper and Release pass, or when questions are pending.
            bool isEdit = false;
            if (OldPaper != null && !string.IsNullOrEmpty(OldPaper.paperId))
            {
                if (PaperEditValidate.IsPaperEdit(OldPaper, Paper, PropertyInfoList, true, false) ||
                                        (TempQuestionList != null && TempQuestionList.Count > 0) )
                {
                    isEdit = true;
                }
            }
            else
            {
                isEdit = true;
            }
            return isEdit;
        }

        public void Reference()
        {
            JsonModel.ResourceOperate.getResourceList.resource resource = new JsonModel.ResourceOperate.getResourceList.resource();
            // Describes the current paper for the reference message using its id, content type,
            // name and code.
            resource.resourcesId = Paper.paperId;
            resource.subContentType = Paper.subContentType;
            resource.resourcesName = Paper.resourcesName;
            resource.contentNo = Paper.paperCode;

            // 获取参考资源播放器
            IResourcePlayerService packerControl = PlayerFactory.GetResourceLoader(_resourceInfo, ResourceEnvironment.System, ResourceShowType.Local, null, ResourceFlowEnum.PAPER_REFERENCE);

            //已存在窗体，则直接这是窗体显示刷新资源列表
            packerControl.ControlWinShow(true);

            // Shows the reference player window, sets the icon path for the paper's type, installs
            // the global mouse hook and enables cross-reference mode. The reference flag must be
            // set before any drag or mouse-up handling can end this mode.
            BusinessFactory.GetInstance().GetResourceIconService().SetCurPathFromType(resource.subContentType, resource.format);
            MouseHook.SetGlobalMouse();
            _isBeRef = true;
            ResourceCenterFactory.ResourceCenterService.SetIsCrossRef(true);
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_RESOURCEREF, resource);
        }
        public void DragResourceComplate()
        {
            // Ends reference mode only if it is active: hides the player window, frees the hook,
            // restores the cursor and resets the mouse-up counter.
            if (_isBeRef)
            {
                // 获取参考资源播放器
                IResourcePlayerService packerControl = PlayerFactory.GetResourceLoader(_resourceInfo, ResourceEnvironment.System, ResourceShowType.Local, null, ResourceFlowEnum.PAPER_REFERENCE);

                //已存在窗体，则直接这是窗体显示刷新资源列表
                packerControl.ControlWinShow(false);

                MouseHook.FreeGlobalMouse();
                Mouse.OverrideCursor = null;
                _mouseUpTime = 0;
                _isBeRef = false;
            }
        }

        /// <summary>
        /// Counts mouse-up events while in reference mode; DragResourceComplate and MouseUp reset
        /// it to zero.
        /// </summary>
        private int _mouseUpTime = 0;
        public void MouseUp()
        {
            // In reference mode, the first mouse-up only counts and the second ends the mode the
            // same way DragResourceComplate does. Outside reference mode, mouse-ups are ignored
            // and not counted.
            if (_isBeRef)
            {
                _mouseUpTime++;
                if (_mouseUpTime >= 2)
                {
                    // 获取参考资源播放器
                    IResourcePlayerService packerControl = PlayerFactory.GetResourceLoader(_resourceInfo, ResourceEnvironment.System, ResourceShowType.Local, null, ResourceFlowEnum.PAPER_REFERENCE);

                    //已存在窗体，则直接这是窗体显示刷新资源列表
                    packerControl.ControlWinShow(false);

                    MouseHook.FreeGlobalMouse();
                    Mouse.OverrideCursor = null;
                    _mouseUpTime = 0;
                    _isBeRef = false;
                }
            }
        }
    }
}
