/*
 * Drives the question search panel used when building papers and game exercises. It holds the
 * filter state (range, question type, difficulty, order, search key and library toggles), turns it
 * into a server query, and fills DisplayQuestions and the per-type counts for the page shown.
 * Searches start from bound commands or messenger messages, and server results return through
 * SearchQuestionCallBack; in theme-paper mode a locally loaded list is filtered and paged instead.
 * Selected questions live in the bottom statistics view model, and UnSelectQuestion re-marks the
 * visible page from it after every load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using RalmeNix.JsonModel.ResourceOperate.deleteMyQuestion;
using RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.Question.GetDegreeList;
using RalmeNix.CommonUIControl.QuestionControl.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.Model;
using RalmeNix.JsonModel.Enum;
using AddinService.Model.Pagination;
using AddinService.Enum.Question;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.Paper.ResourceConvert;
using RalmeNix.Paper.Service;
using RalmeNix.Paper.Language;
using RalmeNix.GlobalLanguage;
using RalmeNix.Core;
using AddinService.Message;
using RalmeNix.Core.Interface.Message;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate.RefreshDownloadStatus;
using RalmeNix.JsonModel.ResourceOperate.downloadCloud;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.Paper.View;
using static AddinService.Interface.CoreService;
using AddinService.Model.Paper;
using RalmeNix.Paper.Function;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.Paper.ViewModel.SelectQuestionViewModel
{
    using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;
    using LanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
    using static RalmeNix.Paper.Language.LanguageFactory;
    using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService;

    /// <summary>
    /// Filter values set by the Init methods and by bindings are read back by
    /// GetQuestionConditionList on every search, so a new filter has to be exposed here and also
    /// translated there.
    /// </summary>
    public class QueryQuestionViewModel : ViewModelBase
    {
        #region 字段
        Visibility _chapterConditionVisibility = Visibility.Collapsed;          //班级作业查询条件控件显示状态为隐藏
        Visibility _queryGameTemplateVisibility = Visibility.Collapsed;          //游戏查询条件控件显示状态为隐藏
        Visibility _importQuestionButtonVisibility = Visibility.Collapsed;       //是否显示“试题导入”按钮
        private bool _isSearchBoutiqueEnabled = true;                           //精品库可用状态
        private bool _isSearchFavoriteEnabled = true;                           //收藏库可用状态
        private bool _isErrorQuestionEnabled = true;                            //全网错题可用
        private bool _isAiBtnSearchQuestionEnabled = true;                      //AI搜索启用状态
        private bool _rangeListEnable = true;                                   //范围下拉框可用状态

        /// <summary>
        /// Questions whose cloud download has been requested but not yet reported back.
        /// DownLoadQuestion adds to it, and RefreshCloudQuestionTarget drains it and stops the
        /// timer once it is empty.
        /// </summary>
        private List<Question> _downLoadQuestionList = new List<Question>();    //下载列表数据
        /// <summary>
        /// The constructor calls RefreshCloudQuestionStatus, which replaces this instance with a
        /// new timer, so the instance created here never gets the tick handler.
        /// </summary>
        public DispatcherTimer _dispTimer = new DispatcherTimer();              //定时刷新云精品试题状态定时器
        /// <summary>
        /// Rebuilt by every GetQuestionList call. GetQuestionConditionList appends the
        /// question-type condition directly to this field's condition list.
        /// </summary>
        private GetQuestionResourceListReq _questionBizObj;                     //试题查询请求
        #endregion

        #region 属性
        /// <summary>
        /// 左侧检索条件模块ViewModel
        /// </summary>
        LeftQueryConditionViewModel _leftQuesryConditionVm;
        /// <summary>
        /// Its IsCheckedRadApp, IsCheckedRadCatalog and IsCheckedThemePaper flags choose between
        /// chapter, knowledge and theme-paper filtering in GetQuestionList and
        /// GetQuestionConditionList. It is created in the constructor and used there without null
        /// checks, so it must stay non-null.
        /// </summary>
        public LeftQueryConditionViewModel LeftQuesryConditionVm
        {
            get
            {
                return _leftQuesryConditionVm;
            }
            set
            {
                if (_leftQuesryConditionVm != value)
                {
                    _leftQuesryConditionVm = value;
                    RaisePropertyChanged("LeftQuesryConditionVm");
                }
            }
        }

        /// <summary>
        /// 底部统计栏ViewModel
        /// </summary>
        SelectQuestionNumberStatisticsViewModel _selectQuestionNumberStatisticsVm;
        /// <summary>
        /// Owns PaperLevelList, the selected questions grouped as level, then chapter, then
        /// DisplayQuestions. This view model reads it to mark visible questions and writes into it
        /// when it adds published or theme-paper questions.
        /// </summary>
        public SelectQuestionNumberStatisticsViewModel SelectQuestionNumberStatisticsVm
        {
            get
            {
                return _selectQuestionNumberStatisticsVm;
            }
            set
            {
                if (_selectQuestionNumberStatisticsVm != value)
                {
                    _selectQuestionNumberStatisticsVm = value;
                    RaisePropertyChanged("SelectQuestionNumberStatisticsVm");
                }
            }
        }

        /// <summary>
        /// 游戏模版查询条件ViewModel
        /// </summary>
        QueryGameTemplateViewModel _queryGameTemplateVm;
        public QueryGameTemplateViewModel QueryGameTemplateVm
        {
            get
            {
                return _queryGameTemplateVm;
            }
            set
            {
                if (_queryGameTemplateVm != value)
                {
                    _queryGameTemplateVm = value;
                    RaisePropertyChanged("QueryGameTemplateVm");
                }
            }
        }

        /// <summary>
        /// 班级作业查询条件可见性
        /// </summary>
        public Visibility ChapterConditionVisibility
        {
            get
            {
                return _chapterConditionVisibility;
            }
            set
            {
                _chapterConditionVisibility = value;
                RaisePropertyChanged("ChapterConditionVisibility");
            }
        }

        /// <summary>
        /// 是否新建游戏习题
        /// </summary>
        bool _isCreateGameExercise;
        public bool IsCreateGameExercise
        {
            get
            {
                return _isCreateGameExercise;
            }
            set
            {
                _isCreateGameExercise = value;
                RaisePropertyChanged("IsCreateGameExercise");
            }
        }

        /// <summary>
        /// 是否新建试卷
        /// </summary>
        bool _isCreatePaper;
        public bool IsCreatePaper
        {
            get
            {
                return _isCreatePaper;
            }
            set
            {
                _isCreatePaper = value;
                RaisePropertyChanged("IsCreatePaper");
            }
        }

        /// <summary>
        /// 游戏模版查询条件可见性
        /// </summary>
        public Visibility QueryGameTemplateVisibility
        {
            get
            {
                return _queryGameTemplateVisibility;
            }
            set
            {
                _queryGameTemplateVisibility = value;
                RaisePropertyChanged("QueryGameTemplateVisibility");
            }
        }


        /// <summary>
        /// “试题导入”按钮是否可见
        /// </summary>
        public Visibility ImportQuestionButtonVisibility
        {
            get { return _importQuestionButtonVisibility; }
            set
            {
                _importQuestionButtonVisibility = value;
                RaisePropertyChanged("ImportQuestionButtonVisibility");
            }
        }

        /// <summary>
        /// 是否主题试卷试题
        /// </summary>
        bool _isThemePaperQuestion;
        /// <summary>
        /// When true, searching switches from the server query to local paging over
        /// ThemeQuestionList. SearchQuestion then calls ThemePaperQuestionConvert, and
        /// GetQuestionList forwards to RefreshThemePaperQuestion.
        /// </summary>
        public bool IsThemePaperQuestion
        {
            get { return _isThemePaperQuestion; }
            set
            {
                _isThemePaperQuestion = value;
                RaisePropertyChanged("IsThemePaperQuestion");
            }
        }

        /// <summary>
        /// 是否智能学习检测
        /// </summary>
        bool _isIntelligenceLearnTest;
        /// <summary>
        /// Passed to the question editor. OnPublishQuestionCompleteFunc also checks it and does not
        /// add a published question that fails QuestionUtils.CheckIsSupportIntelligenceLearnTest.
        /// </summary>
        public bool IsIntelligenceLearnTest
        {
            get { return _isIntelligenceLearnTest; }
            set
            {
                _isIntelligenceLearnTest = value;
                RaisePropertyChanged("IsIntelligenceLearnTest");
            }
        }

        /// <summary>
        /// 精品库状态
        /// </summary>
        public bool IsSearchBoutiqueEnabled
        {
            get
            {
                return _isSearchBoutiqueEnabled;
            }
            set
            {
                _isSearchBoutiqueEnabled = value;
                RaisePropertyChanged("IsSearchBoutiqueEnabled");
            }
        }

        /// <summary>
        /// 收藏库状态
        /// </summary>
        public bool IsSearchFavoriteEnabled
        {
            get
            {
                return _isSearchFavoriteEnabled;
            }
            set
            {
                _isSearchFavoriteEnabled = value;
                RaisePropertyChanged("IsSearchFavoriteEnabled");
            }
        }
        /// <summary>
        /// 全网错题状态
        /// </summary>
        public bool IsErrorQuestionEnabled
        {
            get
            {
                return _isErrorQuestionEnabled;
            }
            set
            {
                _isErrorQuestionEnabled = value;
                RaisePropertyChanged("IsErrorQuestionEnabled");
            }
        }
        /// <summary>
        /// 精品库是否选中
        /// </summary>
        bool _isSearchBoutique;
        public bool IsSearchBoutique
        {
            get
            {
                // Reading this property while it is true clears the favorite and error-question
                // flags, so the three library toggles are made exclusive on read.
                // GetQuestionConditionList reads it first, so when boutique and favorite are both
                // set, boutique is kept and favorite is reset.
                if (_isSearchBoutique)
                {
                    IsSearchFavorite = false;
                    IsErrorQuestion = false;
                }
                return _isSearchBoutique;
            }
            set
            {
                _isSearchBoutique = value;
                RaisePropertyChanged("IsSearchBoutique");
            }
        }

        /// <summary>
        /// 收藏库是否选中
        /// </summary>
        bool _isSearchFavorite;
        public bool IsSearchFavorite
        {
            get
            {
                // Works like the boutique getter: while true, reading it clears the other two
                // library flags.
                if (_isSearchFavorite)
                {
                    IsErrorQuestion = false;
                    IsSearchBoutique = false;
                }
                return _isSearchFavorite;
            }
            set
            {
                _isSearchFavorite = value;
                RaisePropertyChanged("IsSearchFavorite");
            }
        }

        /// <summary>
        /// 全网错题是否选中
        /// </summary>
        bool _isErrorQuestion;
        public bool IsErrorQuestion
        {
            get
            {
                // While true, reading it clears the boutique and favorite flags.
                // GetQuestionConditionList reads it after boutique, so a set boutique flag has
                // already cleared it by then.
                if (_isErrorQuestion)
                {
                    IsSearchBoutique = false;
                    IsSearchFavorite = false;
                }
                return _isErrorQuestion;
            }
            set
            {
                _isErrorQuestion = value;
                RaisePropertyChanged("IsErrorQuestion");
            }
        }

        public bool IsAiBtnSearchQuestionEnabled
        {
            get { return _isAiBtnSearchQuestionEnabled; }
            set
            {
                _isAiBtnSearchQuestionEnabled = value;
                RaisePropertyChanged("IsAiBtnSearchQuestionEnabled");
            }
        }

        /// <summary>
        /// 章节目录ID
        /// </summary>
        string _catalogId;
        /// <summary>
        /// Sent as the request's chapterId unless knowledge mode is active. OnQueryQuestion and
        /// SearchQuestion(string) set it, and RefreshCatalogIdSearchQuestion sets it to an empty
        /// string.
        /// </summary>
        public string CatalogId
        {
            get
            {
                return _catalogId;
            }
            set
            {
                _catalogId = value;
                RaisePropertyChanged("CatalogId");
            }
        }

        QuestionChapterParam _questionChapter;
        public QuestionChapterParam QuestionChapter
        {
            // Built on first read from the current lesson package's book id and catalog id.
            // Assigning null, as OnQueryQuestion does, makes the next read rebuild it. Both import
            // paths pass it to the import service as the target chapter.
            get { return _questionChapter ?? (_questionChapter = new QuestionChapterParam() { BookId = ContextService.AddInDataCtx.CurrentLessonPackage.bookId, CatalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId }); }
            set { _questionChapter = value; }
        }

        /// <summary>
        /// 主题试卷ID
        /// </summary>
        string _themePaperId;
        public string ThemePaperId
        {
            get
            {
                return _themePaperId;
            }
            set
            {
                _themePaperId = value;
                RaisePropertyChanged("ThemePaperId");
            }
        }

        /// <summary>
        /// 阶段ID
        /// </summary>
        List<string> _section;
        /// <summary>
        /// Only the first element of Section, Subject and Grade is sent. It is sent only when
        /// GetQuestionConditionList's chapter-or-knowledge condition holds and the theme-paper
        /// option is unchecked.
        /// </summary>
        public List<string> Section
        {
            get
            {
                return _section;
            }
            set
            {
                _section = value;
                RaisePropertyChanged("Section");
            }
        }

        /// <summary>
        /// 年级ID
        /// </summary>
        List<string> _grade;
        public List<string> Grade
        {
            get
            {
                return _grade;
            }
            set
            {
                _grade = value;
                RaisePropertyChanged("Grade");
            }
        }

        /// <summary>
        /// 学科ID
        /// </summary>
        List<string> _subject;
        public List<string> Subject
        {
            get
            {
                return _subject;
            }
            set
            {
                _subject = value;
                RaisePropertyChanged("Subject");
            }
        }

        /// <summary>
        /// 查询条件试题名称
        /// </summary>
        string _searchKey;
        /// <summary>
        /// For server searches it becomes a title condition with the INLIKE operator.
        /// ThemePaperQuestionConvert instead matches it against titles with string.Contains, which
        /// is case-sensitive.
        /// </summary>
        public string SearchKey
        {
            get
            {
                return _searchKey;
            }
            set
            {
                _searchKey = value;
                RaisePropertyChanged("SearchKey");
            }
        }

        /// <summary>
        /// 查询范围
        /// </summary>
        ResourceTypeCustom _range;
        /// <summary>
        /// Set to the school entry by InitRange. GetQuestionConditionList takes the share range
        /// from the first checked item of RangeList, not from this property.
        /// </summary>
        public ResourceTypeCustom Range
        {
            get
            {
                return _range;
            }
            set
            {
                _range = value;
                RaisePropertyChanged("Range");
            }
        }

        /// <summary>
        /// 查询条件试题类型
        /// </summary>
        List<ResourceTypeCustom> _questionTypeLevel;
        /// <summary>
        /// Created empty on first read. InitQuestionType seeds it with the "all" entry.
        /// </summary>
        public List<ResourceTypeCustom> QuestionTypeLevel
        {
            get
            {
                if (_questionTypeLevel == null)
                {
                    _questionTypeLevel = new List<ResourceTypeCustom>();
                }
                return _questionTypeLevel;
            }
            set
            {
                if (_questionTypeLevel != value)
                {
                    _questionTypeLevel = value;
                    RaisePropertyChanged("QuestionTypeLevel");
                }
            }
        }

        /// <summary>
        /// 选择难度列表
        /// </summary>
        List<ResourceTypeCustom> _difficultChecks;
        /// <summary>
        /// Created empty on first read. InitDifficult seeds it with the local "all" entry.
        /// </summary>
        public List<ResourceTypeCustom> DifficultChecks
        {
            get
            {
                if (_difficultChecks == null)
                {
                    _difficultChecks = new List<ResourceTypeCustom>();
                }
                return _difficultChecks;
            }
            set
            {
                _difficultChecks = value;
                RaisePropertyChanged("DifficultChecks");
            }
        }

        /// <summary>
        /// 查询条件排序方式
        /// </summary>
        ResourceTypeCustom _order;
        /// <summary>
        /// Its TypeId becomes the sort field, and its OrderType picks ASC when true and DESC
        /// otherwise. When it is null, GetQuestionConditionList sends no ordering.
        /// </summary>
        public ResourceTypeCustom Order
        {
            get
            {
                return _order;
            }
            set
            {
                _order = value;
                RaisePropertyChanged("Order");
            }
        }

        /// <summary>
        /// 范围下拉列表可否用
        /// </summary>
        public bool RangeListEnable
        {
            get
            {
                return _rangeListEnable;
            }
            set
            {
                _rangeListEnable = value;
                RaisePropertyChanged("RangeListEnable");
            }
        }

        /// <summary>
        /// 查询范围
        /// </summary>
        ObservableCollection<ResourceTypeCustom> _rangeList;
        /// <summary>
        /// The IsChecked flags on these entries, not the Range property, decide which shareRange
        /// value a server search sends.
        /// </summary>
        public ObservableCollection<ResourceTypeCustom> RangeList
        {
            get
            {
                return _rangeList;
            }
            set
            {
                if (_rangeList != value)
                {
                    _rangeList = value;
                    RaisePropertyChanged("RangeList");
                }
            }
        }

        /// <summary>
        /// 题型及资源数量
        /// </summary>
        ObservableCollection<ResourceTypeCustom> _questionTypeList;
        /// <summary>
        /// Each TypeId is either "all" or a QuestionTypeLevelEnum string compared with a question's
        /// typelevel. QuestionNumObjCovert rewrites Num and DisplayTypeName after every load, and
        /// the checked entries decide both the type filter and the pager total.
        /// </summary>
        public ObservableCollection<ResourceTypeCustom> QuestionTypeList
        {
            get
            {
                return _questionTypeList;
            }
            set
            {
                if (_questionTypeList != value)
                {
                    _questionTypeList = value;
                    RaisePropertyChanged("QuestionTypeList");
                }
            }
        }

        /// <summary>
        /// 难度列表
        /// </summary>
        ObservableCollection<ResourceTypeCustom> _difficultList;
        /// <summary>
        /// Starts with only the local "all" entry; InitDifficult appends the server's degrees when
        /// its request answers. The checked TypeIds become the degree condition.
        /// </summary>
        public ObservableCollection<ResourceTypeCustom> DifficultList
        {
            get
            {
                return _difficultList;
            }
            set
            {
                if (_difficultList != value)
                {
                    _difficultList = value;
                    RaisePropertyChanged("DifficultList");
                }
            }
        }

        /// <summary>
        /// 排序列表
        /// </summary>
        ObservableCollection<ResourceTypeCustom> _orderList;
        public ObservableCollection<ResourceTypeCustom> OrderList
        {
            get
            {
                return _orderList;
            }
            set
            {
                if (_orderList != value)
                {
                    _orderList = value;
                    RaisePropertyChanged("OrderList");
                }
            }
        }

        /// <summary>
        /// 分页信息
        /// </summary>
        PaginationInfo _questionPaperInfo;
        public PaginationInfo QuestionPaperInfo
        {
            // Created on first read with PageSize "10". Every new search resets PageIndex to 1,
            // and each load overwrites TotalNum before ChangePagerComplete is invoked.
            get { return _questionPaperInfo ?? (_questionPaperInfo = new PaginationInfo { PageSize = "10" }); }
            set
            {
                _questionPaperInfo = value;
                RaisePropertyChanged("QuestionPaperInfo");
            }
        }

        /// <summary>
        /// 选择的游戏
        /// </summary>
        GetGameTemplateRsp.GameTemplate _selectgameTemplateInfo;
        public GetGameTemplateRsp.GameTemplate SelectGameTemplateInfo
        {
            get
            {
                return _selectgameTemplateInfo;
            }
            set
            {
                if (_selectgameTemplateInfo != value)
                {
                    _selectgameTemplateInfo = value;
                    RaisePropertyChanged("SelectGameTemplateInfo");
                }
            }
        }

        /// <summary>
        /// 是否全选
        /// </summary>
        bool _isCheckedAll;
        /// <summary>
        /// Bound to the select-all box. SetQuestionChecked reads it after the box toggles, and
        /// SetAiChkBoxChecked recomputes it after each load.
        /// </summary>
        public bool IsCheckedAll
        {
            get
            {
                return _isCheckedAll;
            }
            set
            {
                if (_isCheckedAll != value)
                {
                    _isCheckedAll = value;
                    RaisePropertyChanged("IsCheckedAll");
                }
            }
        }
        
        /// <summary>
        /// 主题试卷试题集合
        /// </summary>
        ObservableCollection<Question> _themePaperQuestions;
        /// <summary>
        /// Holds every question of the loaded theme paper, before game-rule filtering.
        /// RefreshThemePaperQuestion rebuilds ThemeQuestionList from it when the template changes
        /// but the paper stays the same.
        /// </summary>
        public ObservableCollection<Question> ThemePaperQuestions
        {
            get
            {
                if (_themePaperQuestions == null)
                {
                    _themePaperQuestions = new ObservableCollection<Question>();
                }
                return _themePaperQuestions;
            }
            set
            {
                if (_themePaperQuestions != value)
                {
                    _themePaperQuestions = value;
                    RaisePropertyChanged("ThemePaperQuestions");
                }
            }
        }

        /// <summary>
        /// 主题试卷可选择试题集合
        /// </summary>
        List<Question> _themeQuestionList;
        /// <summary>
        /// Holds the theme paper's questions that pass GameExerciseValidate for the current
        /// template. ThemePaperQuestionConvert pages over this list, and select-all adds or removes
        /// exactly these questions.
        /// </summary>
        public List<Question> ThemeQuestionList
        {
            get
            {
                return _themeQuestionList;
            }
            set
            {
                if (_themeQuestionList != value)
                {
                    _themeQuestionList = value;
                    RaisePropertyChanged("ThemeQuestionList");
                }
            }
        }

        /// <summary>
        /// 试题列表
        /// </summary>
        private ObservableCollection<question> _questionList;
        public ObservableCollection<question> QuestionList
        {
            get { return _questionList ?? (_questionList = new ObservableCollection<question>()); }
            set
            {
                _questionList = value;
                RaisePropertyChanged("QuestionList");
            }
        }
       
        /// <summary>
        /// 响应前台的显示的试题集
        /// </summary>
        private ObservableCollection<Question> _displayQuestions;
        /// <summary>
        /// The page currently shown. SearchQuestionCallBack and ThemePaperQuestionConvert clear and
        /// refill it, and UnSelectQuestion resets the IsSelect and LevelId values on its items.
        /// </summary>
        public ObservableCollection<Question> DisplayQuestions
        {
            get
            {
                if (_displayQuestions == null)
                {
                    _displayQuestions = new ObservableCollection<Question>();
                }
                return _displayQuestions;
            }
            set
            {
                if (_displayQuestions != value)
                {
                    _displayQuestions = value;
                    RaisePropertyChanged("DisplayQuestions");
                }
            }
        }

        /// <summary>
        /// 是否考试中心
        /// </summary>
        public bool IsExamCenter { get; set; }

        /// <summary>
        /// 主题试卷页码
        /// </summary>
        public int ThemePaperPageIndex { get; set; }

        /// <summary>
        /// 分页信息变更完成回调
        /// </summary>
        public Action<PaginationInfo> ChangePagerComplete { get; set; }
        #endregion
        #region 构造函数
        /// <summary>
        /// Each registration below ties a handler to this instance. UnRegisterMsg removes the same
        /// five messages and has to be called when the view model is discarded.
        /// </summary>
        public QueryQuestionViewModel()
        {
            IMessangerService messangerFactory = CoreFactory.GetInstance().GetMessangerService();
            messangerFactory.GetMessanger().Register(PaperMsg.MSG_UNSELECTEDQUESTION, UnSelectQuestion, this);
            messangerFactory.GetMessanger().Register<QuestionChapterParam>(PaperMsg.MSG_QUERYQUESTION, OnQueryQuestion, this);
            messangerFactory.GetMessanger().Register<GetGameTemplateRsp.GameTemplate>(PaperMsg.MSG_CHANAGEGAMETEMPLATE, SearchQuestion, this);
            messangerFactory.GetMessanger().Register(PaperMsg.MSG_REFRESHCATALOGID, RefreshCatalogIdSearchQuestion, this);
            messangerFactory.GetMessanger().Register<string>(QuestionMessage.MSG_IMPORTQUESTION, ImportQuestionByMsg, this);
            LeftQuesryConditionVm = new LeftQueryConditionViewModel();
            SelectQuestionNumberStatisticsVm = new SelectQuestionNumberStatisticsViewModel() { OwnWindowService = OwnWindowService };
            // The three library buttons and the search button all run the parameterless
            // SearchQuestion. The chosen library reaches the query only through the bound
            // IsSearchBoutique, IsSearchFavorite and IsErrorQuestion flags.
            BoutiqueQuestionCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand(SearchQuestion);
            FavoriteQuestionCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand(SearchQuestion);
            ErrorQuestionCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand(SearchQuestion);
            SearchQuestionCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand(SearchQuestion);
            CreateQuestionCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand(CreateQuestion);
            ImportQuestionCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand(ImportQuestion);
            DeleteQuestionCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand<Question>(DeleteQuestion);
            CheckBoxAllCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand(SetQuestionChecked);
            // These Init calls must run before any search, because GetQuestionConditionList and
            // ThemePaperQuestionConvert iterate RangeList, QuestionTypeList and DifficultList
            // without creating them.
            InitRange();
            InitQuestionType();
            InitDifficult();
            InitOrders();
            // Only builds and wires the polling timer. The timer does not start until
            // DownLoadQuestion requests a cloud download.
            RefreshCloudQuestionStatus();
        }
        #endregion
        #region 加载数据

        /// <summary>
        /// Builds the share-range choices, whose TypeId is sent as the shareRange value.
        /// GetQuestionConditionList splits the TypeId on commas: "2" gives one part and the Equal
        /// operator, while "9,3,4" gives three parts and the In operator.
        /// </summary>
        public void InitRange()
        {
            RangeList = new ObservableCollection<ResourceTypeCustom>();
            //校本
            RangeList.Add( new ResourceTypeCustom() { TypeName = LanguageFactory.LanguageKeys.GlobalLanguage_Personal, TypeId = "1" });
            //本学校
            RangeList.Add(new ResourceTypeCustom() { TypeName = LanguageFactory.LanguageKeys.GlobalLanguage_School, TypeId = "2", IsChecked = true});
            //本区
            var branchConfig = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.QuestionResourceBranchName, false);
            // The district entry is offered only when the logged-in user's isParentOrgTypeDistrict
            // flag is set or the QuestionResourceBranchName config value is exactly "1".
            if (BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser().isParentOrgTypeDistrict || (!string.IsNullOrEmpty(branchConfig) && branchConfig.Equals("1")))
            {
                var result = new ResourceTypeCustom() { TypeName = LanguageFactory.LanguageKeys.GlobalLanguage_District, TypeId = "9,3,4" };
                RangeList.Add(result);
            }
            //E讲坛
            RangeList.Add(new ResourceTypeCustom() { TypeName = LanguageFactory.LanguageKeys.GlobalLanguage_Lorlatia, TypeId = "tw" });

            // Index 1 is the school entry, the one created with IsChecked set. It is always at
            // this index because the optional district entry is added after it.
            Range = RangeList[1];
        }

        /// <summary>
        /// The first entry uses TypeId "all" as a marker that the type filter, the count pass and
        /// QuestionNumObjCovert handle specially. Every other entry carries the
        /// QuestionTypeLevelEnum string that is compared with a question's typelevel.
        /// </summary>
        public void InitQuestionType()
        {
            QuestionTypeList = new ObservableCollection<ResourceTypeCustom>
                {
                    new ResourceTypeCustom
                        {
                            TypeName = LanguageFactory.LanguageKeys.GlobalLanguage_All,
                            DisplayTypeName = LanguageFactory.LanguageKeys.GlobalLanguage_All,
                            TypeId = "all",
                            IsChecked = true
                        },
                    new ResourceTypeCustom
                        {
                            TypeName = LanguageFactory.LanguageKeys.GlobalLanguage_SingleSection,
                            DisplayTypeName = LanguageFactory.LanguageKeys.GlobalLanguage_SingleSection,
                            TypeId = EnumUtils.EnumToString(QuestionTypeLevelEnum.SingleSection)
                        },
                    new ResourceTypeCustom
                        {
                            TypeName = LanguageFactory.LanguageKeys.GlobalLanguage_MuiltSection,
                            DisplayTypeName = LanguageFactory.LanguageKeys.GlobalLanguage_MuiltSection,
                            TypeId = EnumUtils.EnumToString(QuestionTypeLevelEnum.MuiltSection)
                        },
                    new ResourceTypeCustom
                        {
                            TypeName = LanguageKeys.Paper_TrueOrFalse,
                            DisplayTypeName = LanguageKeys.Paper_TrueOrFalse,
                            TypeId = EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion)
                        },
                    new ResourceTypeCustom
                        {
                            TypeName = LanguageKeys.Paper_GapFilling,
                            DisplayTypeName = LanguageKeys.Paper_GapFilling,
                            TypeId = EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion)
                        },
                    new ResourceTypeCustom
                        {
                            TypeName = LanguageKeys.Paper_ShortAnswer,
                            DisplayTypeName = LanguageKeys.Paper_ShortAnswer,
                            TypeId = EnumUtils.EnumToString(QuestionTypeLevelEnum.Subject)
                        },
                    new ResourceTypeCustom
                    {
                        TypeName = LanguageKeys.Paper_ListeningComprehension,
                        DisplayTypeName = LanguageKeys.Paper_ListeningComprehension,
                        TypeId = EnumUtils.EnumToString(QuestionTypeLevelEnum.ListeningQuestion)
                    },
                    new ResourceTypeCustom
                    {
                        TypeName = LanguageKeys.Paper_Comprehensive,
                        DisplayTypeName = LanguageKeys.Paper_Comprehensive,
                        TypeId = EnumUtils.EnumToString(QuestionTypeLevelEnum.Total)
                    },
                    new ResourceTypeCustom
                    {
                        TypeName = LanguageKeys.Paper_Matching,
                        DisplayTypeName = LanguageKeys.Paper_Matching,
                        TypeId =EnumUtils.EnumToString(QuestionTypeLevelEnum.Match)
                    },
                    new ResourceTypeCustom
                    {
                        TypeName = LanguageKeys.Paper_ListenAndRepeat,
                        DisplayTypeName = LanguageKeys.Paper_ListenAndRepeat,
                        TypeId = EnumUtils.EnumToString(QuestionTypeLevelEnum.Record)
                    }
                }; ;
            // Seeds QuestionTypeLevel with the "all" entry so the selection starts with all types.
            QuestionTypeLevel.Add(QuestionTypeList[0]);
        }

        public void InitDifficult()
        {
            // Until the degree list request answers, only the local "all" entry exists.
            DifficultList = new ObservableCollection<ResourceTypeCustom>
                {
                    new ResourceTypeCustom
                        {
                            DisplayTypeName= LanguageFactory.GetStringByKey("GlobalLanguage_All"),
                            TypeName = LanguageFactory.GetStringByKey("GlobalLanguage_All"),
                            IsChecked = true,
                            TypeId = "all",
                        }
                };

            // The degree list is fetched through the JSON data service. If the call fails or the
            // list is empty, the callback returns and only "all" remains.
            GetDegreeListReq req = new GetDegreeListReq();
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetDegreeListReq, GetDegreeListResp>().
            GetJsonData(req, (result, resp, arg3) =>
            {
                if (!result || resp.DegreeList == null || resp.DegreeList.Count <= 0)
                {
                    return;
                }

                var difficulties = new List<ResourceTypeCustom>();

                foreach (var degree in resp.DegreeList)
                {
                    difficulties.Add(new ResourceTypeCustom() { TypeName = degree.degreeName, DisplayTypeName = degree.degreeName, TypeId = degree.degreeId });
                }
                // Goes through the dispatcher because DifficultList is bound to the UI. Appending
                // keeps "all" at index 0.
                DispatcherUtils.Invoke(() =>
                {
                    DifficultList.AddRange(difficulties);
                });
            }, true);
            // DifficultList[0] is the local "all" entry whether or not the callback has already
            // run, since server degrees are only ever appended after it.
            DifficultChecks.Add(DifficultList[0]);
        }

        /// <summary>
        /// The first two entries both sort on the updatetime field and differ only in their label.
        /// Each entry's TypeId becomes the order field in GetQuestionConditionList.
        /// </summary>
        public void InitOrders()
        {
            OrderList = new ObservableCollection<ResourceTypeCustom>
                {
                    new ResourceTypeCustom
                        {
                            TypeName = LanguageFactory.GetStringByKey("Paper_Comprehensive"),
                            DisplayTypeName = LanguageFactory.GetStringByKey("Paper_Comprehensive"),
                            IsChecked = true,
                            TypeId = "updatetime"
                        },
                    new ResourceTypeCustom
                        {
                            TypeName = LanguageFactory.GetStringByKey("GlobalLanguage_Time"),
                            DisplayTypeName = LanguageFactory.GetStringByKey("GlobalLanguage_Time"),
                            TypeId = "updatetime"
                        },
                    new ResourceTypeCustom
                        {
                            TypeName = LanguageFactory.GetStringByKey("GlobalLanguage_Hots"),
                            DisplayTypeName = LanguageFactory.GetStringByKey("GlobalLanguage_Hots"),
                            TypeId = "referTimes"
                        },
                    new ResourceTypeCustom
                        {
                            TypeName = LanguageFactory.GetStringByKey("Paper_Errors"),
                            DisplayTypeName = LanguageFactory.GetStringByKey("Paper_Errors"),
                            TypeId = "wrongpeoplenum"
                        }
                };
            // Defaults to the first entry, the one created with IsChecked set.
            Order = OrderList[0];
        }
        #endregion
        #region 公共方法
        /// <summary>
        /// 搜索命令
        /// </summary>
        public ICommand SearchQuestionCommand { get; set; }
        /// <summary>
        /// 新建试题
        /// </summary>
        public ICommand CreateQuestionCommand { get; set; }
        /// <summary>
        /// 导入试题
        /// </summary>
        public ICommand ImportQuestionCommand { get; set; }
        /// <summary>
        /// 删除试题
        /// </summary>
        public ICommand DeleteQuestionCommand { get; set; }

        /// <summary>
        /// 教师精品按钮
        /// </summary>
        public ICommand BoutiqueQuestionCommand { get; set; }
        /// <summary>
        /// 教师收藏按钮
        /// </summary>
        public ICommand FavoriteQuestionCommand { get; set; }
        /// <summary>
        /// 全网错题按钮
        /// </summary>
        public ICommand ErrorQuestionCommand { get; set; }

        /// <summary>
        /// 查询按钮点击
        /// </summary>
        public void SearchQuestion()
        {
            // Entry point for the buttons and most refreshes. It shows the loading indicator, goes
            // back to page 1 and fills in a default page size if empty, then either pages the
            // local theme-paper list or sends a server query. Any exception hides the indicator
            // again.
            try
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                PaperMsg.MSG_QUESTIONSHOWLOADING);
                QuestionPaperInfo.PageIndex = 1;
                if (string.IsNullOrEmpty(QuestionPaperInfo.PageSize))
                {
                    // Falls back to the pager control's DefaultPageSize only when the size has
                    // been cleared, since the lazy getter starts it at "10".
                    QuestionPaperInfo.PageSize = RalmeNix.CustomControls.Paper.Pager.DefaultPageSize.ToString();
                }
                // In theme-paper mode no request is made. ThemePaperQuestionConvert filters and
                // pages the ThemeQuestionList already in memory.
                if (IsThemePaperQuestion)
                {
                    ThemePaperQuestionConvert();
                }
                else
                {
                    GetQuestionList();
                }
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Exception, ex.ToString(), "精品试题查询", "");
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
            }
        }

        /// <summary>
        /// Handler for MSG_QUERYQUESTION. A null parameter clears CatalogId and resets
        /// QuestionChapter so its getter rebuilds it from the lesson package. Otherwise the given
        /// chapter and its catalog id are adopted before the search.
        /// </summary>
        void OnQueryQuestion(QuestionChapterParam param)
        {
            if (param == null)
            {
                QuestionChapter = null;
                CatalogId = "";
            }
            else
            {
                QuestionChapter = param;
                CatalogId = param.CatalogId;
            }
            SearchQuestion();
        }

        /// <summary>
        /// Searches a given catalog. Unlike the parameterless overload it leaves the page size
        /// alone and calls GetQuestionList directly, which in theme-paper mode forwards to
        /// RefreshThemePaperQuestion.
        /// </summary>
        public void SearchQuestion(string catalogId)
        {
            try
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                PaperMsg.MSG_QUESTIONSHOWLOADING);
                CatalogId = catalogId;
                QuestionPaperInfo.PageIndex = 1;
                GetQuestionList();
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Exception, ex.ToString(), "精品试题查询", "");
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
            }
        }

        /// <summary>
        /// Handler for MSG_REFRESHCATALOGID. It clears CatalogId so chapterId goes out empty, which
        /// in catalog mode also turns on the section, subject and grade conditions, then reloads
        /// page 1.
        /// </summary>
        public void RefreshCatalogIdSearchQuestion()
        {
            try
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                PaperMsg.MSG_QUESTIONSHOWLOADING);
                CatalogId = "";
                QuestionPaperInfo.PageIndex = 1;
                GetQuestionList();
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Exception, ex.ToString(), "精品试题查询", "");
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
            }
        }

        /// <summary>
        /// Handler for MSG_CHANAGEGAMETEMPLATE. It records the template, passes its name and layer
        /// support to the statistics view model, then reloads page 1 so the template id filters the
        /// query.
        /// </summary>
        public void SearchQuestion(GetGameTemplateRsp.GameTemplate selectGameTemplateInfo)
        {
            try
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
               PaperMsg.MSG_QUESTIONSHOWLOADING);
                SelectGameTemplateInfo = selectGameTemplateInfo;
                if (SelectQuestionNumberStatisticsVm != null && SelectGameTemplateInfo != null)
                {
                    // Any supportLevel other than "0", including null, counts as layer support.
                    SelectQuestionNumberStatisticsVm.IsGameSupportLayert = SelectGameTemplateInfo.supportLevel != "0";
                }
                if (SelectQuestionNumberStatisticsVm != null && selectGameTemplateInfo != null)
                {
                    SelectQuestionNumberStatisticsVm.GameTemplateName = selectGameTemplateInfo.templateName;
                }

                QuestionPaperInfo.PageIndex = 1;
                GetQuestionList();
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Exception, ex.ToString(), "精品试题查询", "");
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
            }
        }

        /// <summary>
        /// 刷新主题试卷试题
        /// </summary>
        public void RefreshThemePaperQuestion(string paperId)
        {
            // Loads or re-filters a theme paper and shows its first matching page. If the same
            // paper is already loaded, ThemeQuestionList is rebuilt from ThemePaperQuestions under
            // the current template's rules without a request. Otherwise GetPaperInfo fetches the
            // paper synchronously. The finally block hides the loading indicator on every path.
            try
            {

                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONSHOWLOADING);
                // The cached path needs a non-empty ThemeQuestionList for the same paperId. If an
                // earlier filter left that list empty, the paper is fetched again.
                if (ThemeQuestionList != null && ThemePaperId == paperId && ThemeQuestionList.Count > 0)
                {
                    if (ThemePaperQuestions != null && ThemePaperQuestions.Count > 0)
                    {

                        if (ThemeQuestionList == null)
                        {
                            ThemeQuestionList = new List<Question>();
                        }
                        // The list is cleared and refilled in place, so code holding this list
                        // instance sees the new contents.
                        ThemeQuestionList.Clear();
                        foreach (var question in ThemePaperQuestions)
                        {
                            List<RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule> ruleList = null;
                            // With no template, the rule list stays null and is passed as null to
                            // GameExerciseValidate.ValidateQuestion.
                            if (SelectGameTemplateInfo != null)
                            {
                                ruleList = SelectGameTemplateInfo.ruleList;
                            }
                            if (GameExerciseValidate.ValidateQuestion(question, ruleList))
                            {
                                ThemeQuestionList.Add(question);
                            }
                        }
                    }
                    ThemePaperQuestionConvert();
                }
                else
                {
                    // ThemePaperId has to be set before GetPaperInfo, which sends it as the
                    // request's paperId.
                    ThemePaperId = paperId;
                    QuestionPaperInfo.PageIndex = 1;
                    GetPaperInfo();
                    ThemePaperQuestionConvert();
                }

            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Exception, ex.ToString(), "精品试题查询", "");
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
            }
            finally
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
            }
        }

        /// <summary>
        /// 主题试卷试题转换成试题
        /// </summary>
        public void ThemePaperQuestionConvert()
        {
            // Local counterpart of the server search. It counts ThemeQuestionList per type,
            // filters by search key and checked types, and pages the result into DisplayQuestions.
            // It then publishes the counts and the total to the pager the same way
            // SearchQuestionCallBack does.
            int totalNum = 0;
            ObservableCollection<resourceNum> resourceNumList = new ObservableCollection<resourceNum>();
            // Creates one zero counter per type entry, keyed by TypeId, so types missing from the
            // paper still show a count of 0.
            foreach (var item in QuestionTypeList)
            {
                var resourceNum = new resourceNum();
                resourceNum.Num = 0;
                resourceNum.resourceTypeName = item.TypeName;
                resourceNum.resourcetype = item.TypeId;
                resourceNumList.Add(resourceNum);
            }
            List<Question> questionList = ThemeQuestionList;
            // The key filter is applied before counting, so the per-type counts cover only titles
            // that contain SearchKey. When a key is given, questions with a null title are
            // dropped.
            if (!string.IsNullOrEmpty(SearchKey))
            {
                questionList = ThemeQuestionList.Where(o => o.title != null && o.title.Contains(SearchKey)).ToList();
            }
            if (questionList != null)
            {
                // Grouping by typelevel only tells whether a type occurs; each matched count is
                // then recomputed over the whole filtered list.
                var elementTypeGroup = questionList.Select(a => a).GroupBy(a => a.typelevel).ToArray();

                foreach (var tempType in resourceNumList)
                {
                    var typeList = elementTypeGroup.Where(o => o.Key == tempType.resourcetype).ToList();
                    if (typeList.Any())
                    {
                        // Both Num and num are set because QuestionNumObjCovert later copies num
                        // into the type entry's Num.
                        tempType.Num = questionList.ToList().Where(o => o.typelevel == typeList[0].Key).Count();
                        tempType.num = questionList.ToList().Where(o => o.typelevel == typeList[0].Key).Count();
                    }
                    // The "all" counter gets the whole filtered count. For example, 3
                    // single-choice and 2 true-or-false questions give "all" a count of 5.
                    if(tempType.resourcetype == "all")
                    {
                        tempType.Num = questionList.Count();
                        tempType.num = questionList.Count();
                    }
                }
            }
            if (DisplayQuestions == null)
            {
                DisplayQuestions = new ObservableCollection<Question>();
            }
            else
            {
                DisplayQuestions.Clear();
            }
            if (questionList != null)
            {
                ObservableCollection<Question> questionListTypelevel = new ObservableCollection<Question>();
                // When "all" is checked, every question passes regardless of other checked types.
                // Otherwise a question is kept only if its typelevel equals a checked TypeId.
                bool isSelectType = QuestionTypeList.ToList().Where(o => o.IsChecked && o.TypeId == "all").Any();
                if (isSelectType == true)
                {

                    foreach (var item in questionList)
                    {
                        questionListTypelevel.Add(item);
                    }
                }
                else
                {
                    foreach (var item in questionList)
                    {
                        if (QuestionTypeList.ToList().Where(o => o.IsChecked && o.TypeId == item.typelevel).Any())//根据题型选择条件过滤试题集
                        {
                            questionListTypelevel.Add(item);
                        }
                    }
                }
                // An empty PageSize leaves size at 0, and then no position falls in the page
                // range, so nothing is shown.
                int size = 0;
                if (!string.IsNullOrEmpty(QuestionPaperInfo.PageSize))
                {
                    size = Convert.ToInt32(QuestionPaperInfo.PageSize);
                }
                int i = 0;
                foreach (var item in questionListTypelevel)
                {
                    i++;
                    // i is the 1-based position in the filtered list. With PageIndex 2 and size
                    // 10, only positions 11 to 20 are shown, and each shown question keeps its
                    // position as questionsequence.
                    if (i > (QuestionPaperInfo.PageIndex - 1) * size && i <= QuestionPaperInfo.PageIndex * size)
                    {
                        // Each shown question is flagged with the current IsThemePaperQuestion
                        // value.
                        item.IsThemePaperQuestion = false;
                        if (IsThemePaperQuestion)
                        {
                            item.IsThemePaperQuestion = true;
                        }
                        item.questionsequence = i.ToString(CultureInfo.InvariantCulture);
                        ReplaceCloudPlatformImageSrc(item);
                        DisplayQuestions.Add(item);
                    }
                }
            }
            // Copies the new counts onto QuestionTypeList and rewrites each label as the name
            // followed by the count in parentheses.
            QuestionNumObjCovert(QuestionTypeList, resourceNumList);
            // The total is the sum of Num over every checked type entry. For example, only "all"
            // checked over 5 filtered questions gives 5.
            var result = QuestionTypeList.Where(count => count.IsChecked);
            var resourceTypeCustoms = result as ResourceTypeCustom[] ?? result.ToArray();
            if (resourceTypeCustoms.Any())
            {
                totalNum += resourceTypeCustoms.Sum(item => item.Num);
            }
            // Hides the indicator and re-marks the selected questions on the new page. It then
            // passes the total to ChangePagerComplete so the pager can redraw.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
            UnSelectQuestion();
            QuestionPaperInfo.TotalNum = totalNum;
            if (ChangePagerComplete != null)
            {
                ChangePagerComplete(QuestionPaperInfo);
            }
        }

        /// <summary>
        /// Builds a fresh request on each call, fills it from the filters, and sends it
        /// asynchronously with SearchQuestionCallBack as the continuation. The loading indicator is
        /// hidden by that callback or by the catch below.
        /// </summary>
        public void GetQuestionList()
        {
            try
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                    PaperMsg.MSG_HIDEOKANDCANCELCTRL);
                // chapterId, paperId and themeId start empty. themeId is not set again here, so in
                // knowledge mode the theme-id half of GetQuestionConditionList's condition always
                // holds.
                _questionBizObj = new GetQuestionResourceListReq();
                _questionBizObj.chapterId = "";
                _questionBizObj.paperId = "";
                _questionBizObj.themeId = "";
                // Theme-paper mode never calls the service. With no paper id it only hides the
                // indicator; otherwise it forwards to RefreshThemePaperQuestion.
                if (IsThemePaperQuestion)
                {
                    if (string.IsNullOrEmpty(ThemePaperId))
                    {
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
                        return;
                    }
                    else
                    {
                        RefreshThemePaperQuestion(ThemePaperId);
                        return;
                    }
                }
                else
                {
                    // In knowledge mode (IsCheckedRadApp) no chapter id is sent. The knowledge
                    // condition added below selects the questions instead.
                    if (!LeftQuesryConditionVm.IsCheckedRadApp)
                    {
                        _questionBizObj.chapterId = CatalogId;
                    }
                }

                // When a game template is selected, the request's template field restricts the
                // results to it.
                if (SelectGameTemplateInfo != null)
                {
                    _questionBizObj.template = SelectGameTemplateInfo.templateId;
                }
                // GetQuestionConditionList replaces searchConditionList with a new list, so the
                // knowledge condition has to be added after this call or it would be discarded.
                GetQuestionConditionList(_questionBizObj);
                if (!IsThemePaperQuestion)
                {
                    if (LeftQuesryConditionVm.IsCheckedRadApp)
                    {
                        SearchCondition item = null;
                        // When no knowledge point is chosen, the condition is still sent, with the
                        // value "0".
                        if (!string.IsNullOrEmpty(LeftQuesryConditionVm.KnowledgeId))
                        {
                            item = new SearchCondition
                            {
                                key = JsonModel.Public.Enum.QuestionSearchKey.KnowledgeId.ToString().ToLower(),
                                value = LeftQuesryConditionVm.KnowledgeId,
                                @operator =
                                    EnumUtils.EnumToString(JsonModel.Public.SearchCondition.OperatorEnum.Equal)
                            };
                        }
                        else
                        {
                            item = new SearchCondition
                            {
                                key = JsonModel.Public.Enum.QuestionSearchKey.KnowledgeId.ToString().ToLower(),
                                value = "0",
                                @operator = EnumUtils.EnumToString(JsonModel.Public.SearchCondition.OperatorEnum.Equal)
                            };
                        }
                        _questionBizObj.searchConditionList.Add(item);
                    }
                }
                // pageNo is the 1-based PageIndex formatted with the invariant culture, and
                // numPerPage is the PageSize string as held.
                _questionBizObj.pagination = new Pagination()
                {
                    numPerPage = QuestionPaperInfo.PageSize,
                    pageNo = QuestionPaperInfo.PageIndex.ToString(CultureInfo.InvariantCulture)
                };
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetQuestionResourceListReq, GetQuestionResourceListResp>().GetJsonData(
                   _questionBizObj, SearchQuestionCallBack, true);
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Exception, ex.ToString(), "试题查询", "");
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                    PaperMsg.MSG_QUESTIONHIDELOADING);
            }
        }
        /// <summary>
        /// Continuation of GetQuestionList. On success it rebuilds DisplayQuestions from the
        /// response on the UI dispatcher, converting each entry and rewriting image paths, and
        /// applies the response's per-type counts. On failure it shows the server message or the
        /// exception text. The finally block hides the indicator, re-marks selections and publishes
        /// the total in every case.
        /// </summary>
        void SearchQuestionCallBack(bool result, GetQuestionResourceListResp obj, Exception ex)
        {
            // Stays 0 on failure, so the pager is told there are no results.
            int iResourceCount = 0;
            try
            {
                if (result)
                {
                    DispatcherInvoke(
                    () =>
                    {
                        if (DisplayQuestions == null)
                        {
                            DisplayQuestions = new ObservableCollection<Question>();
                        }
                        else
                        {
                            DisplayQuestions.Clear();
                        } 
                        int i = 0;
                        if (obj != null && obj.questionList != null)
                        {
                            foreach (var m in obj.questionList)
                            {
                                // The counter also advances for null entries, so numbering keeps
                                // the server's positions.
                                i++;
                                if (m != null)
                                {
                                    var questionDetail = PaperQuestionConvert.QuestionResourceConvertQuestionDetail(m);
                                    ReplaceCloudPlatformImageSrc(questionDetail);
                                    int size = 0;
                                    if (!string.IsNullOrEmpty(QuestionPaperInfo.PageSize))
                                    {
                                        size = Convert.ToInt32(QuestionPaperInfo.PageSize);
                                    }
                                    // Numbering continues across pages. For example, the 3rd item
                                    // of page 2 with size 10 gets 3 + (2 - 1) * 10 = 13.
                                    questionDetail.questionsequence = (i + (QuestionPaperInfo.PageIndex - 1) * size).ToString(CultureInfo.InvariantCulture);
                                    DisplayQuestions.Add(questionDetail);
                                }
                            }
                        }
                        if (obj != null)
                        {
                            // The counts come from the response's resourceNumList, matched to type
                            // entries by TypeId without regard to case.
                            QuestionNumObjCovert(QuestionTypeList, obj.resourceNumList);
                        }
                        var result1 = QuestionTypeList.Where(count => count.IsChecked);
                        var resourceTypeCustoms = result1 as ResourceTypeCustom[] ?? result1.ToArray();
                        if (resourceTypeCustoms.Any())
                        {
                            // The pager total is the sum of Num over checked types, the same rule
                            // ThemePaperQuestionConvert uses.
                            iResourceCount = resourceTypeCustoms.Sum(item => item.Num);
                        }
                    });
                }
                else
                {
                    // The server's resultMessage is shown when present; otherwise the exception
                    // text is shown.
                    if (obj != null && obj.serverResult != null && !string.IsNullOrEmpty(obj.serverResult.resultMessage))
                    {
                        MsgBoxService
                        .MsgBoxService
                        .ShowMsg(obj.serverResult.resultMessage, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    }
                    else
                    {
                        MsgBoxService
                        .MsgBoxService
                        .ShowMsg(ex.Message, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    }
                }
            }
            catch (Exception ex1)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Exception, ex1.StackTrace, "试题资源搜索异常", "");
            }
            finally
            {
                // Runs after success, failure and exceptions alike.
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
                UnSelectQuestion();
                QuestionPaperInfo.TotalNum = iResourceCount;
                if (ChangePagerComplete != null)
                {
                    ChangePagerComplete(QuestionPaperInfo);
                }
            }
        }

        /// <summary>
        /// 获取该次搜索条件设置到 消息体（searchConditionList）
        /// </summary>
        /// <param name="Req"></param>
        void GetQuestionConditionList(GetQuestionResourceListReq Req)
        {
            // Sets the library flags, search conditions and ordering on the request. The library
            // getters are read in the order boutique, error, favorite, and each getter clears the
            // others when true. Error questions send an empty recommend and errorQuestion "1",
            // while favorite only adds myFavorite "1".
            if (IsSearchBoutique)
            {
                Req.recommend = EnumUtils.EnumToString(JsonModel.Public.Enum.BooleanEnum.True);
            }
            else
            {
                Req.recommend = EnumUtils.EnumToString(JsonModel.Public.Enum.BooleanEnum.False);
            }
            Req.errorQuestion = "";
            if (IsErrorQuestion)
            {
                Req.recommend = "";
                Req.errorQuestion = "1";
            }
            if (IsSearchFavorite)
            {
                Req.myFavorite = "1";
            }
            // Conditions are collected in a new list, which replaces Req.searchConditionList
            // further down and discards anything added to it earlier.
            List<SearchCondition> searchConditionList = new List<SearchCondition>();
            if (!IsThemePaperQuestion)
            {
                // Difficulty is sent only when "all" is unchecked. The checked TypeIds are joined
                // with commas, so ids d1 and d2 become "d1,d2" under the In operator, and the
                // trailing comma is cut off.
                if (!DifficultList.Where(o => o.IsChecked && o.TypeId == "all").ToList().Any())
                {
                    string degree = "";
                    foreach (var item in DifficultList)
                    {
                        if (item.IsChecked)
                        {
                            degree = degree + item.TypeId + ",";
                        }
                    }
                    if (degree.Length > 0)
                    {
                        degree = degree.Substring(0, degree.Length - 1);
                    }
                    searchConditionList.Add(new SearchCondition
                    {
                        key = JsonModel.Public.Enum.QuestionSearchKey.Degree.ToString().ToLower(),
                        value = degree,
                        @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.In)
                    });
                }
            }
            // Only the first checked RangeList entry counts. The number of comma-separated parts
            // in its TypeId picks the operator, Equal for one and In for more, and the TypeId
            // itself is sent unsplit.
            if (!IsThemePaperQuestion && RangeList != null && RangeList.Count > 0)
            {
                string shareRangeValue = ""; //试题上的共享范围
                var range = RangeList.ToList().Where(o => o.IsChecked).ToList();
                if (range.Any())
                {
                    shareRangeValue = range[0].TypeId;
                }
                string[] arrayShareRange = shareRangeValue.Split(',');

                if (arrayShareRange.Length == 1)
                {
                    searchConditionList.Add(new SearchCondition
                    {
                        key = "shareRange",
                        value = shareRangeValue,
                        @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal)
                    });
                }
                else
                {
                    searchConditionList.Add(new SearchCondition
                    {
                        key = "shareRange",
                        value = shareRangeValue,
                        @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.In)
                    });
                }
            }
            // Section, subject and grade are added only in two cases: catalog mode with no chapter
            // id, or knowledge mode with themeId empty or "0". They are skipped when the
            // theme-paper option is checked.
            if ((LeftQuesryConditionVm.IsCheckedRadCatalog && string.IsNullOrEmpty(Req.chapterId)) || (LeftQuesryConditionVm.IsCheckedRadApp && (string.IsNullOrEmpty(Req.themeId) || Req.themeId == "0")))
            {
                //加载试题集科目
                if (!LeftQuesryConditionVm.IsCheckedThemePaper)
                {
                    if (Section != null && Section.Count > 0)
                    {
                        searchConditionList.Add(new SearchCondition
                        {
                            key = "paragraphId",
                            value = Section[0],
                            @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal)
                        });
                    }

                    if (Subject != null && Subject.Count > 0)
                    {
                        searchConditionList.Add(new SearchCondition
                        {
                            key = "subjectId",
                            value = Subject[0],
                            @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal)
                        });
                    }
                    // Grade also requires a non-null first element, while section and subject only
                    // need a non-empty list.
                    if (Grade != null && Grade.Count > 0 && Grade[0] != null)//加载试题集年级               
                    {
                        searchConditionList.Add(new SearchCondition
                        {
                            key = JsonModel.Public.Enum.QuestionSearchKey.Grade.ToString().ToLower(),//"grade",
                            value = Grade[0],
                            @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal)
                        });
                    }
                }
            }
            // The key is matched against titles with the INLIKE operator.
            if (!string.IsNullOrEmpty(SearchKey))
            {
                searchConditionList.Add(new SearchCondition
                {
                    key = JsonModel.Public.Enum.QuestionSearchKey.Title.ToString().ToLower(),
                    value = SearchKey,
                    @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.INLIKE)
                });
            }
            Req.searchConditionList = searchConditionList;

            // Question types follow the difficulty rule: skipped when "all" is checked, otherwise
            // the checked TypeIds are joined with commas under In.
            if (QuestionTypeList != null && QuestionTypeList.Count > 0)
            {
                if (!QuestionTypeList.ToList().Where(o => o.IsChecked && o.TypeId == "all").ToList().Any())
                {
                    string questionType = "";
                    foreach (var item in QuestionTypeList)
                    {
                        if (item.IsChecked)
                        {
                            questionType = questionType + item.TypeId + ",";
                        }
                    }
                    if (questionType.Length > 0)
                    {
                        questionType = questionType.Substring(0, questionType.Length - 1);
                    }
                    // Appends through the _questionBizObj field rather than Req. The condition
                    // reaches this request because GetQuestionList passes that same field in and
                    // the list was assigned above.
                    _questionBizObj.searchConditionList.Add(new SearchCondition
                    {
                        key = "questionType",
                        value = questionType,
                        @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.In)
                    });
                }
            }
            // Without an Order the request gets no orderMethodList. This return comes after all
            // the conditions have been set.
            if (Order == null)
            {
                return;
            }
            List<OrderMethod> lstOrderMethod = new List<OrderMethod>();
            OrderMethod omItem = new OrderMethod();
            // OrderType true sorts ascending and false descending, on the field named by the
            // entry's TypeId.
            if (Order.OrderType)
                omItem.Method = "ASC";
            else
                omItem.Method = "DESC";
            omItem.field = Order.TypeId;
            lstOrderMethod.Add(omItem);
            Req.orderMethodList = lstOrderMethod;
            Req.orderMethodList = lstOrderMethod;
        }

        /// <summary>
        /// 反注册消息
        /// </summary>
        internal void UnRegisterMsg()
        {
            // Removes the five registrations made in the constructor. Until this runs, the
            // messenger keeps them for this instance.
            IMessangerService messangerFactory = CoreFactory.GetInstance().GetMessangerService();
            messangerFactory.GetMessanger().UnRegister(PaperMsg.MSG_UNSELECTEDQUESTION, this);
            messangerFactory.GetMessanger().UnRegister(PaperMsg.MSG_QUERYQUESTION, this);
            messangerFactory.GetMessanger().UnRegister(PaperMsg.MSG_CHANAGEGAMETEMPLATE, this);
            messangerFactory.GetMessanger().UnRegister(PaperMsg.MSG_REFRESHCATALOGID, this);
            messangerFactory.GetMessanger().UnRegister(QuestionMessage.MSG_IMPORTQUESTION, this);
        }

        /// <summary>
        /// 试题集
        /// </summary>
        /// <param name="resourceNumNew">展示的类型对象集合</param>
        /// <param name="resourceNumList">统计的类型对象集合</param>
        private void QuestionNumObjCovert(IEnumerable<ResourceTypeCustom> resourceNumNew, ObservableCollection<resourceNum> resourceNumList)
        {
            // Copies counts onto the displayed type entries. Each TypeId is looked up in
            // resourceNumList without regard to case, and a missing entry or a null list gives 0.
            // The label becomes TypeName plus the count in parentheses, such as "name(4)", so
            // TypeName has to stay the bare name.
            foreach (var num in resourceNumNew)
            {
                resourceNum resourceType = null;
                if (resourceNumList != null)
                {
                    resourceType = resourceNumList.FirstOrDefault(item => item.resourcetype.ToLowerInvariant().Equals(num.TypeId.ToLowerInvariant()));
                }
                num.Num = resourceType == null ? 0 : resourceType.num;
                num.IsVisibility = Visibility.Visible;
                // While the game-template filter is visible, types with no questions are hidden.
                // The "all" entry stays visible even at 0.
                if (QueryGameTemplateVisibility == Visibility.Visible && num.Num <= 0 && num.TypeId != "all")
                    num.IsVisibility = Visibility.Collapsed;
                //设置显示
                num.DisplayTypeName = num.TypeName + "(" + num.Num + ")";
            }
            // Broadcasts MSG_REFLUSHTEXTDATA once every entry has been updated.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_REFLUSHTEXTDATA);
        }


        /// <summary>
        /// 试题替换云平台路径
        /// </summary>
        /// <param name="qs"></param>
        public void ReplaceCloudPlatformImageSrc(Question qs)
        {
            // Only questions whose isDownload is exactly "0" are changed. For those, the image
            // service rewrites image sources in the title, note, options and answers, and in the
            // same fields of each child question. A null or any other isDownload value leaves the
            // question untouched.
            var imageService = BusinessFactory.GetInstance().GetImageService();
            if (!string.IsNullOrEmpty(qs.isDownload) && qs.isDownload.Equals("0"))
            {
                qs.title = imageService.ReplaceImageSrc(qs.title, true);
                qs.note = imageService.ReplaceImageSrc(qs.note, true);
                if (qs.itemlist != null && qs.itemlist.Any())
                {
                    foreach (var item in qs.itemlist)
                    {
                        item.content = imageService.ReplaceImageSrc(item.content, true);
                    }
                }

                if (qs.answerlist != null && qs.answerlist.Any())
                {
                    foreach (var item in qs.answerlist)
                    {
                        item.content = imageService.ReplaceImageSrc(item.content, true);
                    }
                }

                if (qs.childquestionlist != null && qs.childquestionlist.Count > 0)
                {
                    foreach (var item in qs.childquestionlist)
                    {
                        item.title = imageService.ReplaceImageSrc(item.title, true);
                        item.note = imageService.ReplaceImageSrc(item.note, true);
                        if (item.itemlist != null && item.itemlist.Any())
                        {
                            foreach (var option in item.itemlist)
                            {
                                option.content = imageService.ReplaceImageSrc(option.content, true);
                            }
                        }

                        if (item.answerlist != null && item.answerlist.Any())
                        {
                            foreach (var answer in item.answerlist)
                            {
                                answer.content = imageService.ReplaceImageSrc(answer.content, true);
                            }
                        }
                    }
                }

            }
        }


        /// <summary>
        /// 新建试题
        /// </summary> 
        public void CreateQuestion()
        {
            // Opens the question editor as a modal dialog on the UI thread, and
            // OnPublishQuestionCompleteFunc adds the question once it is published. With a game
            // template the editor gets true and the template's rules; otherwise it gets false, an
            // empty rule list and IsExamCenter.
            DispatcherUtils.Invoke(() =>
            {
                var questionService = QuestionFactory.GetQuestionService();
                questionService.OnPublishQuestionComplete = OnPublishQuestionCompleteFunc;

                if (SelectGameTemplateInfo != null && !string.IsNullOrEmpty(SelectGameTemplateInfo.templateId))
                {
                    var win = questionService.ShowQuestionEdit(JsonModel.Question.QuestionManager.QuestionType.Wrong, "", true,
                                                               SelectGameTemplateInfo.ruleList, false, false, IsIntelligenceLearnTest, LeftQuesryConditionVm.LastUsedBookInfo, LeftQuesryConditionVm.Knowledge);
                    // The dialog is owned by OwnWindowService's window when that service is set,
                    // and by the application's main window otherwise.
                    var mainWin = Application.Current.MainWindow;
                    if (OwnWindowService != null)
                    {
                        mainWin = OwnWindowService.GetOwnWindow();
                    }
                    win.Owner = mainWin;
                    win.ShowDialog();
                }
                else
                {
                    var win = questionService.ShowQuestionEdit(JsonModel.Question.QuestionManager.QuestionType.Wrong, "", false,
                                                               new List<JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule>(), IsExamCenter, false, IsIntelligenceLearnTest, LeftQuesryConditionVm.LastUsedBookInfo, LeftQuesryConditionVm.Knowledge);
                    var mainWin = Application.Current.MainWindow;
                    if (OwnWindowService != null)
                    {
                        mainWin = OwnWindowService.GetOwnWindow();
                    }
                    win.Owner = mainWin;
                    win.ShowDialog();
                }
            });
        }


        /// <summary>
        /// 发布试题后的刷新试题回调函数
        /// </summary>
        /// <param name="questionId"></param>
        public void OnPublishQuestionCompleteFunc(string questionId)
        {
            // Fetches the published question's detail and puts it into the first chapter of the
            // first selected paper level. PaperLevelList must hold at least one level, because
            // level 0 is selected when none is. Afterwards the statistics bar is refreshed and the
            // search re-run so the new question appears marked.
            var question = PaperHelp.GetQuestionDetail(questionId).question;

            //选择为非智能学习检测题目则不添加为当前试卷试题
            if ((IsIntelligenceLearnTest && !QuestionUtils.CheckIsSupportIntelligenceLearnTest(question)))
            {
                // A question that does not support the intelligence learning test is not added;
                // the list is only reloaded.
                SearchQuestion();
                return;
            }

            if (!SelectQuestionNumberStatisticsVm.PaperLevelList.ToList().Where(o => o.IsSelectLeveled).Any())
            {
                SelectQuestionNumberStatisticsVm.PaperLevelList[0].IsSelectLeveled = true;
            }
            foreach (var item in SelectQuestionNumberStatisticsVm.PaperLevelList)
            {
                if (item.IsSelectLeveled)
                {
                    // A level without chapters gets one empty chapter so the question has a place
                    // to go.
                    if (item.paperChapterList == null || item.paperChapterList.Count <= 0)
                    {
                        item.paperChapterList = new List<RalmeNix.JsonModel.Paper.PaperChapter>();
                        RalmeNix.JsonModel.Paper.PaperChapter paperChapter = new RalmeNix.JsonModel.Paper.PaperChapter();
                        paperChapter.DisplayQuestions = new ObservableCollection<Question>();
                        item.paperChapterList.Add(paperChapter);
                    }
                    question.IsSelect = true;
                    question.LevelId = item.levelOrder;
                    item.paperChapterList[0].DisplayQuestions.Add(question);
                    // Stops after the first selected level, so the question is added only once.
                    break;
                }
            }
            SelectQuestionNumberStatisticsVm.SetTopQuestionInfo();
            SelectQuestionNumberStatisticsVm.SetSelectLevelInfo();
            SearchQuestion();
        }




        #region 导入试题

        /// <summary>
        /// 试题导入(打包工具启动试题导入)
        /// </summary>
        /// <param name="fileInfo"></param>
        void ImportQuestionByMsg(string fileInfo)
        {
            // Handler for MSG_IMPORTQUESTION, whose payload is JSON describing the file to import.
            // Empty payloads and JSON that does not parse into an ImportFileInfo are ignored.
            if (string.IsNullOrEmpty(fileInfo))
                return;
            
            //Message转化为绝对路径时将/变为\，再变回来使用
            fileInfo = fileInfo.Replace("\\", "/");
            var ServiceInfo = JsonConvertUtils.JsonToObject<ImportFileInfo>(fileInfo);
            if (ServiceInfo == null)
                return;
            // Setting Topmost to true and straight back to false raises the window above others
            // without leaving it pinned on top, and Activate then gives it focus.
            if (OwnWindowService.GetOwnWindow() != null)
            {
                OwnWindowService.GetOwnWindow().Topmost = true;
                OwnWindowService.GetOwnWindow().Topmost = false;
                OwnWindowService.GetOwnWindow().Activate();
            }

            // When the payload names an existing ini file, the first byte of that file is
            // overwritten with 1. FileMode.Open keeps the rest of the file as it was.
            if (!string.IsNullOrEmpty(ServiceInfo.iniPath) && FileUtils.Exists(ServiceInfo.iniPath))
            {
                using (FileStream fs = new FileStream(ServiceInfo.iniPath, FileMode.Open, FileAccess.Write))
                {
                    fs.WriteByte(1);
                    fs.Close();
                }
            }
            // The confirmation and the import run later on the dispatcher, so this handler returns
            // before the user answers.
            DispatcherUtils.BeginInvoke(() =>
            {
                // The prompt differs depending on whether questions are already selected.
                // Answering No to either prompt cancels the import.
                if (VerifySelectedQuestion())
                {
                    if (MsgBoxService
                        .MsgBoxService
                        .ShowMsg(LanguageKeys.Paper_ImportQuestionEmptySelectQuestion, MsgButton.YesNo, OwnWindowService.GetOwnWindow(), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.No)
                    {
                        return;
                    }
                }
                else
                {
                    if (MsgBoxService
                        .MsgBoxService
                        .ShowMsg(string.Format("{0}?", LanguageFactory.GetStringByKey("Paper_ConfirmImportQuestionDuc")), MsgButton.YesNo, OwnWindowService.GetOwnWindow(), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.No)
                    {
                        return;
                    }
                }
                // Imports the named file into QuestionChapter, which the getter builds from the
                // lesson package if it is unset.
                QuestionImportFactory.GetQuestionImportService().StartQuestionImport(OwnWindowService.GetOwnWindow(), ServiceInfo.filePath, QuestionChapter);
            });
        }


        /// <summary>
        /// 打开导入试题窗口
        /// </summary>
        public void ImportQuestion()
        {
            // Opens the import dialog for QuestionChapter. Confirmation is asked only when the
            // statistics bar already holds questions.
            if (VerifySelectedQuestion())
            {
                if (MsgBoxService
                    .MsgBoxService
                    .ShowMsg(LanguageKeys.Paper_ImportQuestionEmptySelectQuestion, MsgButton.YesNo, OwnWindowService.GetOwnWindow(), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.No)
                {
                    return;
                }
            }

            QuestionImportFactory.GetQuestionImportService().StartQuestionImport(OwnWindowService.GetOwnWindow(), QuestionChapter);
        }


        /// <summary>
        /// True when any chapter of any paper level in the statistics bar holds at least one
        /// question. False when the statistics view model or its level list is missing.
        /// </summary>
        bool VerifySelectedQuestion()
        {
            bool hasQuestion = false;
            if (SelectQuestionNumberStatisticsVm != null && SelectQuestionNumberStatisticsVm.PaperLevelList != null)
            {
                if (SelectQuestionNumberStatisticsVm.PaperLevelList.Count > 0)
                {
                    foreach (var paperLevel in SelectQuestionNumberStatisticsVm.PaperLevelList)
                    {
                        if (paperLevel.paperChapterList != null)
                        {
                            if (paperLevel.paperChapterList.Count > 0)
                            {
                                foreach (var item in paperLevel.paperChapterList)
                                {
                                    if (item.DisplayQuestions != null)
                                    {
                                        if (item.DisplayQuestions.Count > 0)
                                        {
                                            hasQuestion = true;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            return hasQuestion;
        }
        #endregion
        /// <summary>
        /// 删除试题
        /// </summary>
        public void DeleteQuestion(Question question)
        {
            // Deletes one of the user's questions from the cloud. A question not yet available
            // locally first goes through DownLoadQuestion, which queues a download and returns
            // false, so the delete only happens on a later attempt.
            if (question != null)
            {
                if (!DownLoadQuestion(question))
                {
                    return;
                }
                //直接从云平台删除
                DeleteMyQuestionReq deleteMyQuestionReq = new DeleteMyQuestionReq()
                                                              {
                                                                  questionIdList = new List<string>() {question.questionid},
                                                                  QuesitoinKeys =
                                                                      new List<JsonModel.ResourceOperate.
                                                                                  deleteMyQuestion.
                                                                                  QuesitoinKey>()
                                                                          {
                                                                              new JsonModel.ResourceOperate.
                                                                                  deleteMyQuestion.QuesitoinKey()
                                                                                  {
                                                                                      resourcesId = question.questionid,
                                                                                      resourcesName = question.title,
                                                                                      subContentType =
                                                                                          EnumUtils.EnumToString(
                                                                                              JsonModel.Public.
                                                                                                  Enum.
                                                                                                  SubContentTypeEnum.
                                                                                                  Question)
                                                                                  }
                                                                          }
                                                              };

                DeleteMyQuestionResp deleteMyQuestionRsp;
                // The call is synchronous. Only a response with resultCode 0 counts as success; it
                // shows a popup and re-runs the search on the UI thread.
                if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteMyQuestionReq, DeleteMyQuestionResp>().GetJsonData(deleteMyQuestionReq, out deleteMyQuestionRsp))
                {
                    if (deleteMyQuestionRsp != null && deleteMyQuestionRsp.serverResult.resultCode == 0)
                    {
                        DispatcherInvoke((() =>
                        {
                            MsgBoxService.MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey(
                                "GlobalLanguage_DeleteQuestionSuccess"));
                            SearchQuestion();
                        }));
                    }
                }
                else
                {
                    // When the call fails, the server's resultMessage is shown if a serverResult
                    // came back.
                    if (deleteMyQuestionRsp.serverResult != null)
                    {
                        MsgBoxService.MsgBoxService.ShowMsg(deleteMyQuestionRsp.serverResult.resultMessage, MsgButton.OK,LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    }
                }
            }
        }

        /// <summary>
        /// 取消选择试题
        /// </summary>
        public void UnSelectQuestion()
        {
            // Re-syncs the selection marks on the visible page with the statistics bar. Each
            // displayed question is unmarked, then marked again with its LevelId if a question
            // with the same questionid is in the bar. When the bar has no levels it returns before
            // touching DisplayQuestions; otherwise it finishes by recomputing the select-all box.
            if (SelectQuestionNumberStatisticsVm == null || SelectQuestionNumberStatisticsVm.PaperLevelList == null
                || SelectQuestionNumberStatisticsVm.PaperLevelList.Count <= 0)
                return;
            ObservableCollection<Question> selectedQuestion = new ObservableCollection<Question>();
            foreach (var paperLevel in SelectQuestionNumberStatisticsVm.PaperLevelList)
            {
                if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                {
                    foreach (var item in paperLevel.paperChapterList)
                    {
                        if (item.DisplayQuestions != null && item.DisplayQuestions.Count > 0)
                        {
                            foreach (var question1 in item.DisplayQuestions)
                            {
                                selectedQuestion.Add(question1);
                            }
                        }
                    }
                }
            }
            if (DisplayQuestions == null || DisplayQuestions.Count <= 0)
                return;
            foreach (var qs in DisplayQuestions)
            {
                qs.IsSelect = false;
                // Matching is by questionid, so a question fetched again as a new object is still
                // recognized.
                var tempQuestion = selectedQuestion.Where(o => o.questionid == qs.questionid).ToList();
                if (tempQuestion.Any())
                {
                    qs.LevelId = tempQuestion[0].LevelId;
                    qs.IsSelect = true;
                }
            }
            SetAiChkBoxChecked();
        }

        /// <summary>
        /// 试题下载至本地
        /// </summary>
        /// <param name="selQuestion">试题</param>
        public bool DownLoadQuestion(Question selQuestion)
        {
            // Returns true when the question can be used as it is, meaning isDownload is null or
            // "1". Any other value requests a cloud download, records the question for polling,
            // starts the timer and asks the user to try later. That path, a failed request and an
            // exception all return false.
            if (selQuestion.isDownload == null)
            {
                return true;
            }
            else
            {
                if (selQuestion.isDownload.Equals("1"))
                {
                    return true;
                }
            }
            try
            {
                // An empty BranchNumber config value is sent as null rather than as an empty
                // string.
                var branchCode = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.BranchNumber, false);

                var dcr = new DownloadCloudResReq
                {
                    resourcesId = selQuestion.questionid,
                    resourcesType = "1",
                    contentNo = selQuestion.questioncode,
                    branchCode = string.IsNullOrEmpty(branchCode) ? null : branchCode
                };

                DownloadCloudResRsp rsp;
                if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DownloadCloudResReq, DownloadCloudResRsp>().GetJsonData(dcr, out rsp))
                {
                    if (_downLoadQuestionList == null)
                    {
                        _downLoadQuestionList = new List<Question>();
                    }
                    // Each questionid is recorded at most once, so repeated clicks do not add the
                    // same question to the polling list twice.
                    if (!_downLoadQuestionList.ToList().Where(o => o.questionid == selQuestion.questionid).Any())
                    {
                        _downLoadQuestionList.Add(selQuestion);
                    }
                    // Starts polling only if the timer is not already running.
                    if (!_dispTimer.IsEnabled)
                    {
                        _dispTimer.Start();
                    }
                    MsgBoxService.MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Question1SyncTryLater"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                }
                else
                {
                    string msg = LanguageKeys.Paper_DownloadFailed;
                    // The server's message replaces the generic download-failed text when one came
                    // back.
                    if (rsp.serverResult != null && rsp.serverResult.resultMessage != null)
                    {
                        msg = rsp.serverResult.resultMessage;
                    }
                    MsgBoxService.MsgBoxService.ShowMsg(msg, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);                                     
                }
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Exception, ex.StackTrace, "试题下载异常",
                                                     "");
                MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageKeys.Paper_DownloadFailed);
            }
            return false;
        }




        /// <summary>
        /// 刷新云精品试题状态计时器
        /// </summary> 
        public void RefreshCloudQuestionStatus()
        {
            // Replaces the field's initial timer with a new one that ticks every 10 seconds.
            // Removing the handler before adding it keeps a single subscription. The timer is not
            // started here.
            _dispTimer = new DispatcherTimer();
            _dispTimer.Interval = new TimeSpan(0, 0, 10);
            _dispTimer.Tick -= RefreshCloudQuestionTarget;
            _dispTimer.Tick += RefreshCloudQuestionTarget;
        }

        /// <summary>
        /// 事件主体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        public void RefreshCloudQuestionTarget(object sender, EventArgs eventArgs)
        {
            // Each tick polls the download status of pending questions and copies the reported
            // state and file paths onto the matching questions of the current page. The timer
            // stops whenever nothing is left pending.
            if (_downLoadQuestionList == null || _downLoadQuestionList.Count <= 0)
            {
                _dispTimer.Stop();
                return;
            }

            //刷新试题列表
            if (DisplayQuestions != null && DisplayQuestions.Count > 0)
            {
                ObservableCollection<Question> listQuestion = new ObservableCollection<Question>();
                foreach (var tempQuestion in _downLoadQuestionList)
                {
                    if (!DisplayQuestions.ToList().Where(o => o.questionid == tempQuestion.questionid).Any())
                    {
                        listQuestion.Add(tempQuestion);
                    }
                }

                foreach (var tempQuestion in listQuestion)
                {
                    _downLoadQuestionList.Remove(tempQuestion);
                }

                if (_downLoadQuestionList.Count <= 0)
                {
                    _dispTimer.Stop();
                    return;
                }
            }

            if (!_dispTimer.IsEnabled)
            {
                _dispTimer.Start();
            }

            // All pending ids are sent in a single request.
            List<string> Ids = _downLoadQuestionList.Select(item => item.questionid).ToList();
            RefreshDownloadStatusReq refreshDownloadStatusReq = new RefreshDownloadStatusReq()
                                                                    {
                                                                        questionIdList = Ids
                                                                    };
            RefreshDownloadStatusResp refreshDownloadStatusResp;

            //调用接口查询试题是否下载成功
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RefreshDownloadStatusReq, RefreshDownloadStatusResp>().GetJsonData(refreshDownloadStatusReq, out refreshDownloadStatusResp))
            {
                // An empty answer or an empty page returns without stopping the timer, so the next
                // tick polls again.
                if (refreshDownloadStatusResp.questionList == null || refreshDownloadStatusResp.questionList.Count <= 0)
                {
                    return;
                }

                if (DisplayQuestions == null || DisplayQuestions.Count <= 0)
                {
                    return;
                }

                // The timer is paused while results are applied and started again afterwards.
                _dispTimer.Stop();
                foreach (var tempQuestion in refreshDownloadStatusResp.questionList)
                {
                    // Every reported question leaves the pending list whatever its isDownload
                    // value, so each one is polled only until the service first reports it.
                    foreach (var removeTempQuestion in _downLoadQuestionList.ToList().Where(o => o.questionid == tempQuestion.questionId).ToList())
                    {
                        _downLoadQuestionList.Remove(removeTempQuestion);
                    }
                    var currentQuestions = DisplayQuestions.ToList().Where(o => o.questionid == tempQuestion.questionId).ToList();
                    if (currentQuestions.Any())
                    {
                        foreach (var currentQuestion in currentQuestions)
                        {
                            //下载完成
                            currentQuestion.isDownload = tempQuestion.isDownload;
                            // Paths are copied by index over the shorter of the two lists. With 3
                            // local files and 2 reported, only the first two get localpath and
                            // streamPath.
                            if (currentQuestion.filelist != null && currentQuestion.filelist.Count > 0 && tempQuestion.fileList != null && tempQuestion.fileList.Count > 0)
                            {
                                for (int i = 0; i < currentQuestion.filelist.Count; i++)
                                {
                                    if (i <= tempQuestion.fileList.Count - 1)
                                    {
                                        currentQuestion.filelist[i].localpath = tempQuestion.fileList[i].localPath;
                                        currentQuestion.filelist[i].streamPath = tempQuestion.fileList[i].streamPath;
                                    }
                                }
                            }
                            if (currentQuestion.noteFileList != null && currentQuestion.noteFileList.Count > 0 && tempQuestion.noteFileList != null && tempQuestion.noteFileList.Count > 0)
                            {
                                for (int i = 0; i < currentQuestion.noteFileList.Count; i++)
                                {
                                    if (i <= tempQuestion.noteFileList.Count - 1)
                                    {
                                        currentQuestion.noteFileList[i].localpath = tempQuestion.noteFileList[i].localPath;
                                        currentQuestion.noteFileList[i].streamPath = tempQuestion.noteFileList[i].streamPath;
                                    }
                                }
                            }
                            // Child questions are also paired by index, and each pair copies its
                            // file and note-file paths the same way.
                            if (currentQuestion.childquestionlist != null && currentQuestion.childquestionlist.Count > 0 && tempQuestion.childQuestionList != null && tempQuestion.childQuestionList.Count() > 0)
                            {
                                for (int j = 0; j < currentQuestion.childquestionlist.Count; j++)
                                {
                                    if (j <= tempQuestion.childQuestionList.Count - 1)
                                    {
                                        var item = currentQuestion.childquestionlist[j];
                                        var reportedChild = tempQuestion.childQuestionList[j];
                                        if (item.fileList != null && item.fileList.Count > 0 && reportedChild.fileList != null && reportedChild.fileList.Count > 0)
                                        {
                                            for (int i = 0; i < item.fileList.Count; i++)
                                            {
                                                if (i <= reportedChild.fileList.Count - 1)
                                                {
                                                    item.fileList[i].localpath = reportedChild.fileList[i].localPath;
                                                    item.fileList[i].streamPath = reportedChild.fileList[i].streamPath;
                                                }
                                            }
                                        }
                                        if (item.noteFileList != null && item.noteFileList.Count > 0 && reportedChild.noteFileList != null && reportedChild.noteFileList.Count > 0)
                                        {
                                            for (int i = 0; i < item.noteFileList.Count; i++)
                                            {
                                                if (i <= reportedChild.noteFileList.Count - 1)
                                                {
                                                    item.noteFileList[i].localpath = reportedChild.noteFileList[i].localPath;
                                                    item.noteFileList[i].streamPath = reportedChild.noteFileList[i].streamPath;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                _dispTimer.Start();
            }
        }
        #endregion

        #region 试题全选按钮
        /// <summary>
        /// 是否选中全部试题按钮
        /// </summary>
        public ICommand CheckBoxAllCommand { get; set; }

        /// <summary>
        /// 试题全选
        /// </summary>
        public void SetQuestionChecked()
        {
            // Runs after the select-all box toggles. Checking it adds every ThemeQuestionList
            // question not yet in the statistics bar to the first chapter of each selected level,
            // first asking whether to empty the bar if it already holds questions. Unchecking
            // removes those questions from the bar. The bar and the page marks are refreshed
            // afterwards.
            if (IsCheckedAll)
            {
                //将选中主题试卷试题保存到统计栏
                if (IsSelectQuestion())
                {
                    bool confirmed = false;
                    // OK empties every chapter's question lists and Cancel unchecks the box and
                    // stops. A dialog closed with neither choice adds the questions without
                    // emptying the bar.
                    switch (MsgBoxService
                        .MsgBoxService
                        .ShowMsg(LanguageKeys.Paper_EmptyTheSelectedQuestions, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt))
                    {
                        case MsgResult.OK:
                            confirmed = true;
                            break;
                        case MsgResult.Cancel:
                            IsCheckedAll = false;
                            return;
                        case MsgResult.None:
                            break;


                    }

                    if (confirmed)
                    {
                        if (SelectQuestionNumberStatisticsVm == null || SelectQuestionNumberStatisticsVm.PaperLevelList == null
                            || SelectQuestionNumberStatisticsVm.PaperLevelList.Count <= 0)
                            return;
                        foreach (var paperLevel in SelectQuestionNumberStatisticsVm.PaperLevelList)
                        {
                            if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                            {
                                foreach (var paperChapter in paperLevel.paperChapterList)
                                {
                                    if (paperChapter.paperQuestionList == null)
                                    {
                                        paperChapter.paperQuestionList = new List<RalmeNix.JsonModel.Paper.PaperQuestion>();
                                    }
                                    paperChapter.paperQuestionList.Clear();
                                    if (paperChapter.DisplayQuestions != null)
                                    {
                                        paperChapter.DisplayQuestions.Clear();
                                    }
                                }
                            }
                        }

                    }
                }

                if (SelectQuestionNumberStatisticsVm == null || SelectQuestionNumberStatisticsVm.PaperLevelList == null
                            || SelectQuestionNumberStatisticsVm.PaperLevelList.Count <= 0)
                    return;
                // If no level is selected the first one is selected, so the questions always have
                // a level to go to.
                if (!SelectQuestionNumberStatisticsVm.PaperLevelList.ToList().Where(o => o.IsSelectLeveled).Any())
                {
                    SelectQuestionNumberStatisticsVm.PaperLevelList[0].IsSelectLeveled = true;
                }
                //遍历选中level
                foreach (var paperLevel in SelectQuestionNumberStatisticsVm.PaperLevelList)
                {
                    if (paperLevel.IsSelectLeveled)
                    {
                        if (paperLevel.paperChapterList == null || paperLevel.paperChapterList.Count <= 0)
                        {
                            paperLevel.paperChapterList = new List<RalmeNix.JsonModel.Paper.PaperChapter>();
                            RalmeNix.JsonModel.Paper.PaperChapter paperChapter = new RalmeNix.JsonModel.Paper.PaperChapter()
                            {
                                DisplayQuestions = new ObservableCollection<Question>()
                            };
                            paperLevel.paperChapterList.Add(paperChapter);
                        }
                        if (paperLevel.paperChapterList[0].DisplayQuestions == null)
                        {
                            paperLevel.paperChapterList[0].DisplayQuestions = new ObservableCollection<Question>();
                        }
                        if (ThemeQuestionList != null)
                        {
                            foreach (var qs in ThemeQuestionList)
                            {
                                // IsChecked searches all levels, so with two selected levels the
                                // first receives the questions and the second finds them already
                                // present.
                                if (!IsChecked(qs))//判断统计栏是否已经有该试题
                                {
                                    qs.LevelId = paperLevel.levelOrder;
                                    paperLevel.paperChapterList[0].DisplayQuestions.Add(qs);//添加到统计栏
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Unchecking removes only the theme paper's questions; questions added from other
                // searches stay in the bar.
                ClearThemeQuestion();
            }
            //刷新统计栏显示
            SelectQuestionNumberStatisticsVm.SetTopQuestionInfo();
            SelectQuestionNumberStatisticsVm.SetSelectLevelInfo();
            // UnSelectQuestion re-marks the page and, through SetAiChkBoxChecked, resets
            // IsCheckedAll to match the bar.
            UnSelectQuestion();
        }

        /// <summary>
        /// True when any chapter of any level in the statistics bar holds at least one question,
        /// the same test VerifySelectedQuestion makes.
        /// </summary>
        bool IsSelectQuestion()
        {
            bool hasQuestion = false;
            if (SelectQuestionNumberStatisticsVm == null || SelectQuestionNumberStatisticsVm.PaperLevelList == null
                || SelectQuestionNumberStatisticsVm.PaperLevelList.Count <= 0)
                return false;
            foreach (var paperLevel in SelectQuestionNumberStatisticsVm.PaperLevelList)
            {
                if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                {
                    foreach (var item in paperLevel.paperChapterList)
                    {
                        if (item.DisplayQuestions != null && item.DisplayQuestions.Count > 0)
                        {
                            hasQuestion = true;
                        }
                    }
                }
            }
            return hasQuestion;
        }

        /// <summary>
        /// 试题是否存在于统计栏
        /// </summary>
        /// <param name="qs"></param>
        /// <returns></returns>
        bool IsChecked(Question qs)
        {
            // Looks for the question's questionid in every chapter of every level; whether it is
            // the same object does not matter.
            if (SelectQuestionNumberStatisticsVm == null || SelectQuestionNumberStatisticsVm.PaperLevelList == null
                            || SelectQuestionNumberStatisticsVm.PaperLevelList.Count <= 0)
                return false;
            else
            {
                bool found = false;
                foreach (var paperLevel in SelectQuestionNumberStatisticsVm.PaperLevelList)
                {
                    if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                    {
                        foreach (var paperChapter in paperLevel.paperChapterList)
                        {
                            if (paperChapter.DisplayQuestions != null && paperChapter.DisplayQuestions.Count > 0)
                            {
                                foreach (var item in paperChapter.DisplayQuestions)
                                {
                                    if (item.questionid == qs.questionid)
                                    {
                                        found = true;
                                    }
                                }
                            }
                        }
                    }
                }
                return found;
            }
        }

        /// <summary>
        /// 清除统计栏中属于此次主题试卷的试题
        /// </summary>
        void ClearThemeQuestion()
        {
            // Removes from the bar every question whose questionid belongs to ThemeQuestionList.
            // Matches are collected first, then removed by object from every chapter in a second
            // pass.
            if (ThemeQuestionList == null)
                return;
            List<Question> temps = new List<Question>();
            foreach (var item in ThemeQuestionList)
            {
                if (IsChecked(item))//判断是否存在于统计栏
                {
                    if (SelectQuestionNumberStatisticsVm == null || SelectQuestionNumberStatisticsVm.PaperLevelList == null
                    || SelectQuestionNumberStatisticsVm.PaperLevelList.Count <= 0)
                        return;
                    foreach (var paperLevel in SelectQuestionNumberStatisticsVm.PaperLevelList)//从统计栏中去除
                    {
                        if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                        {
                            foreach (var paperChapter in paperLevel.paperChapterList)
                            {
                                if (paperChapter.DisplayQuestions != null && paperChapter.DisplayQuestions.Count > 0)
                                {
                                    var qs = paperChapter.DisplayQuestions.Where(o => o.questionid == item.questionid).ToList();
                                    if (qs.Count > 0)
                                    {
                                        foreach (var question in qs)
                                        {
                                            temps.Add(question);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            foreach (var item in temps)
            {
                foreach (var paperLevel in SelectQuestionNumberStatisticsVm.PaperLevelList)
                {
                    if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                    {
                        foreach (var paperChapter in paperLevel.paperChapterList)
                        {
                            if (paperChapter.DisplayQuestions != null && paperChapter.DisplayQuestions.Count > 0)
                            {
                                // Remove uses object equality, and the collected objects were
                                // taken from the bar itself, so they are the ones removed.
                                paperChapter.DisplayQuestions.Remove(item);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 获取主题试卷详情
        /// <summary>
        /// 查询主题试卷详情
        /// </summary>
        void GetPaperInfo()
        {
            // Fetches the theme paper synchronously and rebuilds both lists. ThemePaperQuestions
            // gets every question, and ThemeQuestionList only those that pass GameExerciseValidate
            // under the current template's rules. On a failed call or an empty paper list, both
            // lists keep their previous contents.
            var getPaperInfoService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<JsonModel.Paper.GetPaperInfo.GetPaperInfoReq, JsonModel.Paper.GetPaperInfo.GetPaperInfoResp>();
            JsonModel.Paper.GetPaperInfo.GetPaperInfoReq getPaperInfoReq = new JsonModel.Paper.GetPaperInfo.GetPaperInfoReq()
            {
                paperId = ThemePaperId
            };
            JsonModel.Paper.GetPaperInfo.GetPaperInfoResp getPaperInfoResp;
            string message;
            if (getPaperInfoService.GetJsonData(getPaperInfoReq, out getPaperInfoResp, out message) && getPaperInfoResp != null && getPaperInfoResp.paperList != null && getPaperInfoResp.paperList.Count > 0)
            {
                if (ThemeQuestionList == null)
                {
                    ThemeQuestionList = new List<Question>();
                }
                if (ThemePaperQuestions == null)
                {
                    ThemePaperQuestions = new ObservableCollection<Question>();
                }
                ThemePaperQuestions.Clear();
                ThemeQuestionList.Clear();
                // Only the first paper is read. When it has no levels its top-level chapters are
                // used; otherwise the chapters of each level are used.
                if (getPaperInfoResp.paperList[0].paperLevelList == null || getPaperInfoResp.paperList[0].paperLevelList.Count <= 0)
                {
                    if (getPaperInfoResp.paperList[0].paperChapterList != null && getPaperInfoResp.paperList[0].paperChapterList.Count > 0)
                    {

                        foreach (var paperChapterList in getPaperInfoResp.paperList[0].paperChapterList)
                        {
                            if (paperChapterList.paperQuestionList != null && paperChapterList.paperQuestionList.Count > 0)
                            {
                                foreach (var item in paperChapterList.paperQuestionList)
                                {
                                    var question = PublishPaperViewConverter.ConvertQuestion(item);
                                    ThemePaperQuestions.Add(question);
                                    List<RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule> ruleList = null;
                                    if (SelectGameTemplateInfo != null)
                                    {
                                        ruleList = SelectGameTemplateInfo.ruleList;
                                    }
                                    if (GameExerciseValidate.ValidateQuestion(question, ruleList))
                                    {
                                        ThemeQuestionList.Add(question);
                                    }

                                }
                            }

                        }
                    }
                }
                else
                {
                    foreach (var paperLevel in getPaperInfoResp.paperList[0].paperLevelList)
                    {
                        if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                        {
                            foreach (var paperChapterList in paperLevel.paperChapterList)
                            {
                                if (paperChapterList.paperQuestionList != null && paperChapterList.paperQuestionList.Count > 0)
                                {
                                    foreach (var item in paperChapterList.paperQuestionList)
                                    {
                                        var question = PublishPaperViewConverter.ConvertQuestion(item);
                                        ThemePaperQuestions.Add(question);
                                        List<RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule> ruleList = null;
                                        if (SelectGameTemplateInfo != null)
                                        {
                                            ruleList = SelectGameTemplateInfo.ruleList;
                                        }
                                        if (GameExerciseValidate.ValidateQuestion(question, ruleList))
                                        {
                                            ThemeQuestionList.Add(question);
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新下侧栏试题选择复选框
        /// </summary>
        public void SetAiChkBoxChecked()
        {
            // Checks the select-all box only when every ThemeQuestionList question is in the bar,
            // so 4 of 5 present leaves it unchecked. A null or empty list unchecks it.
            if (ThemeQuestionList == null || ThemeQuestionList.Count <= 0)
            {
                IsCheckedAll = false;
                return;
            }
            int i = 0;
            foreach (var qs in ThemeQuestionList)
            {
                if (IsChecked(qs))//判断统计栏是否存储试题
                {
                    i++;
                }
            }
            if (i == ThemeQuestionList.Count)
            {
                IsCheckedAll = true;
            }
            else
            {
                IsCheckedAll = false;
            }
        }
        #endregion
        #region 清空ui试题显示（过程中UI不怕清空显示，但是找出一堆试题加载会比较慢，故添加该方法）
        /// <summary>
        /// Resets the visible results without a request. A null count list sets every type count to
        /// 0 and its label to name(0), and the page is emptied. The pager gets PageIndex 0 and
        /// TotalNum 0 only when a ChangePagerComplete callback is set.
        /// </summary>
        public void ClearUiQuestionAndCount()
        {
            if (QuestionTypeList != null)
            {
                QuestionNumObjCovert(QuestionTypeList, null);
            }
            if(DisplayQuestions != null)
            {
                DisplayQuestions.Clear();
            }
            
            if (ChangePagerComplete != null && QuestionPaperInfo != null)
            {
                QuestionPaperInfo.PageIndex = 0;
                QuestionPaperInfo.TotalNum = 0;
                ChangePagerComplete(QuestionPaperInfo);
            }
        }
        #endregion

        #region 英语作文相关

        /// <summary>
        /// 新建试题
        /// </summary> 
        public void GoCreateEnglishCommposition()
        {
            // Opens the same editor as CreateQuestion, but with the sixth argument true and with
            // the intelligence-test flag, book and knowledge arguments fixed to false and null.
            // Publishing still goes through OnPublishQuestionCompleteFunc.
            DispatcherUtils.Invoke(() =>
            {
                var questionService = QuestionFactory.GetQuestionService();
                questionService.OnPublishQuestionComplete = OnPublishQuestionCompleteFunc;

                if (SelectGameTemplateInfo != null && !string.IsNullOrEmpty(SelectGameTemplateInfo.templateId))
                {
                    var win = questionService.ShowQuestionEdit(JsonModel.Question.QuestionManager.QuestionType.Wrong, "", true,
                                                               SelectGameTemplateInfo.ruleList, false, true, false, null,
                                                               null);
                    var mainWin = Application.Current.MainWindow;
                    if (OwnWindowService != null)
                    {
                        mainWin = OwnWindowService.GetOwnWindow();
                    }
                    win.Owner = mainWin;
                    win.ShowDialog();
                }
                else
                {
                    var win = questionService.ShowQuestionEdit(JsonModel.Question.QuestionManager.QuestionType.Wrong, "", false,
                                                               new List<JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule>(), IsExamCenter, true, false, null, null);
                    var mainWin = Application.Current.MainWindow;
                    if (OwnWindowService != null)
                    {
                        mainWin = OwnWindowService.GetOwnWindow();
                    }
                    win.Owner = mainWin;
                    win.ShowDialog();
                }
            }
                );
        }
        #endregion
    }
}
