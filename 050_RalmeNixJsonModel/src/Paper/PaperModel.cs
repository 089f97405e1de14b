/*
 * Holds the client-side data for a test paper and its parts, for UI binding through ModelBase
 * change notifications, WPF Visibility values and observable collections. PaperModel is the
 * aggregate: paper metadata, a chapter and question tree, a bound game template, target classes
 * and a list of PaperLevel entries. Each PaperLevel carries an accuracy threshold and
 * SelectQuestionInfo rows that summarise the questions picked for it. Several lowercase PaperModel
 * properties such as resourceCode, sectionId, gradeId, termId, shareRange, creatorId, resourcesId
 * and resourcesName have no storage of their own and read and write another property, so both
 * names always hold the same value. Some setters raise PropertyChanged only on a real change,
 * while others raise on every assignment.
 */
using System;
using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.Game.PublishGame;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.LaunchMVVM.Utils;
using System.Windows;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using QuestionModel = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;
using GameTemplate = RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.GameTemplate;

namespace RalmeNix.JsonModel.Paper
{
    /// <summary>
    /// Summary row for one question type chosen inside a level. Only QuestionTypeName,
    /// LevelQuestionInfo, QuestionNum and QuestionScores notify. PaperLevelId, QuestionTypeId,
    /// OtherInfo and FenInfo are plain auto-properties, so changing them after binding does not
    /// refresh the view.
    /// </summary>
    public class SelectQuestionInfo : ModelBase
    {
        public string PaperLevelId { get; set; }
        public string QuestionTypeId { get; set; }

        private string _questionTypeName;
        public string QuestionTypeName
        {
            get
            {
                return _questionTypeName;
            }
            set
            {
                _questionTypeName = value;
                // Raises even when the new value equals the old one, so repeated identical
                // assignments still trigger bound updates.
                RaisePropertyChanged("QuestionTypeName");
            }
        }
        public string OtherInfo { get; set; }
        public string FenInfo { get; set; }

        private string _levelquestionInfo;
        public string LevelQuestionInfo
        {
            get
            {
                return _levelquestionInfo;
            }
            set
            {
                _levelquestionInfo = value;
                RaisePropertyChanged("LevelQuestionInfo");
            }
        }

        private int _questionNum;
        /// <summary>
        /// An int count, unlike most counts in this file, which are kept as strings.
        /// </summary>
        public int QuestionNum
        {
            get
            {
                return _questionNum;
            }
            set
            {
                _questionNum = value;
                RaisePropertyChanged("QuestionNum");
            }
        }

        private double _questionScores;
        /// <summary>
        /// A double, so fractional scores such as 2.5 are kept as numbers, while
        /// PaperModel.totalScore stays a string.
        /// </summary>
        public double QuestionScores
        {
            get
            {
                return _questionScores;
            }
            set
            {
                _questionScores = value;
                RaisePropertyChanged("QuestionScores");
            }
        }
    }

    /// <summary>
    /// Row used when editing a question's score. Only QuestionDefaultScore notifies, and it is a
    /// string, so any arithmetic on it needs parsing first.
    /// </summary>
    public class ModifyQuestionScoreInfo : ModelBase
    {
        public string QuestionName { get; set; }
        public string QuestionId { get; set; }
        public string QuestionOtherName { get; set; }
        private string _questionDefaultScore;
        public string QuestionDefaultScore
        {
            get
            {
                return _questionDefaultScore;
            }
            set
            {
                _questionDefaultScore = value;
                RaisePropertyChanged("QuestionDefaultScore");
            }
        }
    }

    /// <summary>
    /// Besides its own fields, this class exposes the resource-style names needed by
    /// IResourceCache, IResourceKey and IParameter as aliases over the paper fields. Assigning
    /// through either name changes the same value.
    /// </summary>
    public class PaperModel : ModelBase, IResourceCache, IResourceKey, IParameter
    {
        /// <summary>
        /// 资源版本信息
        /// </summary>
        public string resourceVersion { get; set; }
        /// <summary>
        /// 资源编码-》试卷code
        /// </summary>
        public string resourceCode
        {
            // resourceCode and paperCode share one value. paperCode is an auto-property, so
            // writing through either name raises no PropertyChanged.
            get { return paperCode; }
            set { paperCode = value; }
        }
        public string contentType { get; set; }
        public string sectionId
        {
            // sectionId is the same value as paragraphId.
            get { return paragraphId; }
            set { paragraphId = value; }
        }
        public string gradeId
        {
            // gradeId maps onto grade, and neither name notifies.
            get { return grade; }
            set { grade = value; }
        }
        public string subjectId { get; set; }
        public string termId
        {
            // termId maps onto term.
            get { return term; }
            set { term = value; }
        }
        public string shareRange
        {
            // shareRange maps onto share.
            get { return share; }
            set { share = value; }
        }
        public string creatorId
        {
            // creatorId maps onto createUser.
            get { return createUser; }
            set { createUser = value; }
        }
        public string questionType { get; set; }
        public string typeLevelLabelName { get; set; }
        public string lastUpdateTime { get; set; }
        public string referTimes { get; set; }
        /// <summary>
        /// Kept as an int, while status and type are strings.
        /// </summary>
        public int submitState { get; set; }
        //试卷&游戏绑定信息缓存地址
        [JsonIgnore]
        public string jsonPath { get; set; }



        /// <summary>
        /// Defaults to true. The isCanQuery setter does not raise PropertyChanged, so bound
        /// controls will not see later changes.
        /// </summary>
        private bool _isCanQuery = true;
        public bool isCanQuery
        {
            get
            {
                return _isCanQuery;
            }
            set
            {
                _isCanQuery = value;
            }
        }
        //是否未同步次数
        public long UnSyncTimes { get; set; }

        /*******
         * 新添加字段
         ******/
        //添加保留一个字段
        public string Reserve { get; set; }
        //创建人的姓名
        public string CreatorName { get; set; }
        /*****
         * 字段更改后，保持跟之前一致
         * ***/
        public string resourcesId
        {
            // Writes go through the paperId setter, so assigning resourcesId raises
            // PropertyChanged named "paperId", not "resourcesId".
            get { return paperId; }
            set { paperId = value; }
        }
        public string subContentType
        {
            // Always returns the string form of SubContentTypeEnum.TestPaper. The empty setter
            // throws away any assigned value, including one read from JSON, so this field is fixed
            // for every paper.
            get { return EnumUtils.EnumToString(SubContentTypeEnum.TestPaper); }
            set { }
        }
        public string clientCode { get; set; }
        public string resourcesName
        {
            // resourcesName aliases title, so its change notification is raised under the name
            // "title".
            get { return title; }
            set { title = value; }
        }
        public string format { get; set; }
        //非文档属性可以在model添加字段
        //绑定游戏Id
        public string gameId { get; set; }
        private string _paperId;
        public string paperId
        {
            get
            {
                return _paperId;
            }
            set
            {
                // Raises only on a real change, so assigning the same id again does nothing.
                if (_paperId != value)
                {
                    _paperId = value;
                    RaisePropertyChanged("paperId");
                }
            }
        }
        public string paperCode { get; set; }
        public string gameCode { get; set; }
        public string gameName { get; set; }
        private string _title;
        public string title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged("title");
                }
            }
        }
        private string _questionTypeNum;
        /// <summary>
        /// The property name and the notification string share the spelling "QuetsionTypeNum".
        /// Bindings depend on that exact text, so renaming one without the other breaks updates.
        /// </summary>
        [IgnoreModifyCheck]
        public string QuetsionTypeNum
        {
            get
            {
                return _questionTypeNum;
            }
            set
            {
                _questionTypeNum = value;
                RaisePropertyChanged("QuetsionTypeNum");
            }
        }
        public string type { get; set; }
        public string status { get; set; }
        /// <summary>
        /// 试卷总分
        /// </summary>
        public string totalScore { get; set; }
        public string grade { get; set; }
        public string term { get; set; }
        /// <summary>
        /// 及格分
        /// </summary>
        public string passScore { get; set; }
        /// <summary>
        /// 优秀分
        /// </summary>
        public string excellentScore { get; set; }
        public string detail { get; set; }

        /// <summary>
        /// Starts as an empty collection, so DisplayQuestions is non-null until someone assigns
        /// null.
        /// </summary>
        private ObservableCollection<QuestionModel> _displayQuestions = new ObservableCollection<QuestionModel>();
        /// <summary>
        /// 当前需要显示的试题（界面上需要显示的）
        /// </summary>
        public ObservableCollection<QuestionModel> DisplayQuestions
        {
            get { return _displayQuestions; }
            set
            {
                // Replaces the whole collection and raises even when the same instance is assigned
                // again. Views bound to the old instance switch to the new one.
                _displayQuestions = value;
                RaisePropertyChanged("DisplayQuestions");
            }
        }

        public string paragraphId { get; set; }
        public string editionTypeId { get; set; }
        public string keyword { get; set; }
        public string avgDegree { get; set; }
        public string share { get; set; }
        public string useTime { get; set; }
        public string isbn { get; set; }
        public string courseHourId { get; set; }
        public string coursewareId { get; set; }
        public string version { get; set; }
        public string createUser { get; set; }
        /// <summary>
        /// 章节(节内容信息)
        /// </summary>
        public List<PaperChapter> paperChapterList { get; set; }

        private GameTemplate _gameTemplate;
        public GameTemplate gameTemplate
        {
            get { return _gameTemplate; }
            set
            {
                // Compares by reference, so reassigning the same GameTemplate instance is silent.
                // Changing fields inside the template does not raise "gameTemplate".
                if (_gameTemplate != value)
                {
                    _gameTemplate = value;
                    RaisePropertyChanged("gameTemplate");
                }
            }
        }

        /// <summary>
        /// Defaults to false, meaning no game template selected.
        /// </summary>
        private bool isSelectGameTemplate = false;
        public bool IsSelectGameTemplate
        {
            get { return isSelectGameTemplate; }
            set
            {
                isSelectGameTemplate = value;
                RaisePropertyChanged("IsSelectGameTemplate");
            }
        }

        private ObservableCollection<Gameclass> classlist;
        /// <summary>
        /// ClassList holds Gameclass items and starts null. It is a different property from
        /// classList, which holds ClassInfo items and starts empty. The two names differ only in
        /// case.
        /// </summary>
        public ObservableCollection<Gameclass> ClassList
        {
            get { return classlist; }
            set
            {
                classlist = value;
                RaisePropertyChanged("ClassList");
            }
        }

        /// <summary>
        /// A public field, not a property: it raises no change notification, but Newtonsoft.Json
        /// still serialises it by default.
        /// </summary>
        public List<ClassGroupInfo> classGroupList;
        //是否可见
        private bool _isVisible;
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged("IsVisible");
                }
            }
        }
        //类型模式 1 传统试卷类型 2 变式试卷类型
        public string pmodel { get; set; }
        private ObservableCollection<PaperLevel> _paperLevelList;
        /// <summary>
        /// Starts null, so code that adds levels must assign a collection first.
        /// </summary>
        public ObservableCollection<PaperLevel> paperLevelList
        {
            get
            {
                return _paperLevelList;
            }
            set
            {
                _paperLevelList = value;
                RaisePropertyChanged("paperLevelList");
            }
        }

        //划出层次到结构的回归显示；
        private string _backHierarchyName;
        [IgnoreModifyCheck]
        public string BackHierarchyName
        {
            get { return _backHierarchyName; }
            set
            {
                // An early return skips notification when the name is unchanged.
                if (_backHierarchyName == value)
                    return;
                _backHierarchyName = value;
                RaisePropertyChanged("BackHierarchyName");
            }
        }
        /// <summary>
        /// Progress text that starts as "0" and is kept as a string.
        /// </summary>
        private string _percent = "0";
        [IgnoreModifyCheck]
        public string Percent
        {
            get { return _percent; }
            set
            {
                if (_percent == value)
                    return;

                _percent = value;
                RaisePropertyChanged("Percent");
            }
        }


        /// <summary>
        /// Starts empty and is replaced as a whole, with a notification on every assignment.
        /// </summary>
        private ObservableCollection<QuestionModel> _levelQuestions = new ObservableCollection<QuestionModel>();
        [IgnoreModifyCheck]
        public ObservableCollection<QuestionModel> LevelQuestions
        {
            get
            {
                return _levelQuestions;
            }
            set
            {
                _levelQuestions = value;
                RaisePropertyChanged("LevelQuestions");
            }
        }
        /// <summary>
        /// Hidden by default. The guard raises only when the visibility really changes.
        /// </summary>
        private Visibility _layerSettingVisibility = Visibility.Collapsed;
        public Visibility LayerSettingVisibility
        {
            get { return _layerSettingVisibility; }
            set
            {
                if (_layerSettingVisibility == value)
                    return;
                _layerSettingVisibility = value;
                RaisePropertyChanged("LayerSettingVisibility");
            }
        }
        /// <summary>
        /// Starts empty. The reference check means only assigning a different collection notifies,
        /// and item changes are reported by the collection itself.
        /// </summary>
        private ObservableCollection<ClassInfo> _classList = new ObservableCollection<ClassInfo>();
        public ObservableCollection<ClassInfo> classList
        {
            get
            {
                return _classList;
            }
            set
            {
                if (_classList != value)
                {
                    _classList = value;
                    RaisePropertyChanged("classList");
                }
            }
        }

        private bool _isFirstAdd;
        /// <summary>
        /// Paper-level flag, separate from the IsFirstAdd that each PaperLevel carries.
        /// </summary>
        public bool IsFirstAdd
        {
            get
            {
                return _isFirstAdd;
            }
            set
            {
                if (_isFirstAdd != value)
                {
                    _isFirstAdd = value;
                    RaisePropertyChanged("IsFirstAdd");
                }
            }
        }
        /// <summary>
        /// Starts enabled, so the add-level control is usable until code turns it off.
        /// </summary>
        private bool addLayerControlEnable = true;
        public bool AddLayerControlEnable
        {
            get { return addLayerControlEnable; }
            set
            {
                if (addLayerControlEnable == value)
                    return;
                addLayerControlEnable = value;
                RaisePropertyChanged("AddLayerControlEnable");
            }
        }

        public string sourceType { get; set; }
        public string source { get; set; }

        private ObservableCollection<GameTemplate> gameTemplateList;
        /// <summary>
        /// Starts null, unlike DisplayQuestions and classList.
        /// </summary>
        public ObservableCollection<GameTemplate> GameTemplateList
        {
            get { return gameTemplateList; }
            set
            {
                gameTemplateList = value;
                RaisePropertyChanged("GameTemplateList");
            }
        }

        private string _GameTemplateName;
        public string GameTemplateName
        {
            get { return _GameTemplateName; }
            set
            {
                _GameTemplateName = value;
                RaisePropertyChanged("GameTemplateName");
            }
        }

        private bool _isGameSupportLayert;
        /// <summary>
        /// The property name and the notification string both use the spelling
        /// "IsGameSupportLayert", so both must change together.
        /// </summary>
        public bool IsGameSupportLayert
        {
            get { return _isGameSupportLayert; }
            set
            {
                _isGameSupportLayert = value;
                RaisePropertyChanged("IsGameSupportLayert");
            }
        }

        /// <summary>
        /// 是否允许编辑
        /// 0:不允许编辑
        /// 1:允许编辑
        /// </summary>
        private string _isAllowEdit;
        public string isAllowEdit
        {
            get { return _isAllowEdit; }
            set
            {
                _isAllowEdit = value;
                RaisePropertyChanged("isAllowEdit");
            }
        }
        /// <summary>
        /// 是否允许下载
        /// 0:不允许下载
        /// 1:允许下载
        /// </summary>
        private string _isAllowDownload;
        public string isAllowDownload
        {
            get { return _isAllowDownload; }
            set
            {
                _isAllowDownload = value;
                RaisePropertyChanged("isAllowDownload");
            }
        }
        /// <summary>
        /// 试卷及游戏自动分组 id
        /// </summary>
        public string autoGroupId { get; set; }
        /// <summary>
        /// 文字版地址
        /// </summary>
        public string wordPath { get; set; }
        /// <summary>
        /// 绑定主题关系
        /// </summary>
        public List<ThemeInformation> themeList { get; set; }

        //云资源快速查询使用参数
        public string PreviewPaperId { get; set; }
        //游戏快速查询使用参数
        public string PreviewGameId { get; set; }
    }
    //层次
    public class PaperLevel : ModelBase
    {
        /// <summary>
        /// Only levelName changes that differ from the current value raise PropertyChanged.
        /// </summary>
        private string _levelName;
        public string levelName
        {
            get { return _levelName; }
            set
            {
                if (_levelName != value)
                {
                    _levelName = value;
                    RaisePropertyChanged("levelName");
                }
            }
        }
        /// <summary>
        /// A new level starts with accuracy "100", kept as text, so numeric comparisons need
        /// parsing.
        /// </summary>
        private string _accuracy = "100";
        /// <summary>
        /// 正确率
        /// </summary>
        public string accuracy
        {
            get { return _accuracy; }
            set
            {
                if (_accuracy != value)
                {
                    _accuracy = value;
                    RaisePropertyChanged("accuracy");
                }
            }
        }

        private string _responseRate;
        [IgnoreModifyCheck]//未使用，在放出去的时候也不需要管
        //需要在创建界面重新获取，本地保存的时候不修改
        public string responseRate
        {
            get { return _responseRate; }
            set
            {
                if (_responseRate != value)
                {
                    _responseRate = value;
                    RaisePropertyChanged("responseRate");
                }
            }
        }
        private string _levelOrder;
        /// <summary>
        /// 层次顺序
        /// </summary>
        public string levelOrder
        {
            get { return _levelOrder; }
            set
            {
                if (_levelOrder != value)
                {
                    _levelOrder = value;
                    RaisePropertyChanged("levelOrder");
                }
            }
        }
        /// <summary>
        /// 是否编辑，不保存
        /// </summary>
        private bool _isEdit;
        /// <summary>
        /// Tagged IgnoreModifyCheck like the other UI-only flags in this class.
        /// </summary>
        [IgnoreModifyCheck]
        public bool IsEdit
        {
            get { return _isEdit; }
            set
            {
                if (_isEdit != value)
                {
                    _isEdit = value;
                    RaisePropertyChanged("IsEdit");
                }
            }
        }
        /// <summary>
        /// 是否选中当前层次，用于界面上逻辑
        /// </summary>
        private bool _isSelectLeveled;
        [IgnoreModifyCheck]
        public bool IsSelectLeveled
        {
            get { return _isSelectLeveled; }
            set
            {
                if (_isSelectLeveled != value)
                {
                    _isSelectLeveled = value;
                    RaisePropertyChanged("IsSelectLeveled");
                }
            }
        }

        private bool _isLoadAdd;
        /// <summary>
        /// A per-level flag, guarded so that only real changes notify.
        /// </summary>
        [IgnoreModifyCheck]
        public bool IsLoadAdd
        {
            get { return _isLoadAdd; }
            set
            {
                if (_isLoadAdd != value)
                {
                    _isLoadAdd = value;
                    RaisePropertyChanged("IsLoadAdd");
                }
            }
        }

        private bool _isFirstAdd;
        /// <summary>
        /// Independent of PaperModel.IsFirstAdd. Each level keeps its own value.
        /// </summary>
        [IgnoreModifyCheck]
        public bool IsFirstAdd
        {
            get
            {
                return _isFirstAdd;
            }
            set
            {
                if (_isFirstAdd != value)
                {
                    _isFirstAdd = value;
                    RaisePropertyChanged("IsFirstAdd");
                }
            }
        }
        /// <summary>
        /// 章节列表
        /// </summary>
        [IgnoreModifyCheck]
        public List<PaperChapter> paperChapterList { get; set; }

        private ObservableCollection<SelectQuestionInfo> _selectQuestionInfoList;
        /// <summary>
        /// Starts null and notifies on every assignment, even when the same instance is assigned.
        /// </summary>
        public ObservableCollection<SelectQuestionInfo> SelectQuestionInfoList
        {
            get { return _selectQuestionInfoList; }
            set
            {
                _selectQuestionInfoList = value;
                RaisePropertyChanged("SelectQuestionInfoList");
            }
        }

        private Visibility _levelQuestionInfoVisibility = Visibility.Collapsed;
        /// <summary>
        /// Collapsed until set. The setter raises without checking for a change.
        /// </summary>
        public Visibility LevelQuestionInfoVisibility
        {
            get
            {
                return _levelQuestionInfoVisibility;
            }
            set
            {
                _levelQuestionInfoVisibility = value;
                RaisePropertyChanged("LevelQuestionInfoVisibility");
            }
        }

        private string _selectQuestionNumber;
        /// <summary>
        /// The selected count is kept as a string for display, not as a number.
        /// </summary>
        public string SelectQuestionNumber
        {
            get
            {
                return _selectQuestionNumber;
            }
            set
            {
                _selectQuestionNumber = value;
                RaisePropertyChanged("SelectQuestionNumber");
            }
        }

        private string _accuracyInfo;
        /// <summary>
        /// Display text for accuracy, separate from the accuracy value that PaperModel levels
        /// store.
        /// </summary>
        public string AccuracyInfo
        {
            get
            {
                return _accuracyInfo;
            }
            set
            {
                _accuracyInfo = value;
                RaisePropertyChanged("AccuracyInfo");
            }
        }

        //正确率页数
        public int PageIndex { get; set; }
    }
    /// <summary>
    /// Plain data class with no ModelBase base, so none of its properties raise change
    /// notifications. All values, including times and status codes, are strings.
    /// </summary>
    public class ClassInfo
    {
        public string classId { get; set; }
        public string className { get; set; }
        /// <summary>
        /// 0 待发布 1 同步测试中 2 同步测试完成 3 班级复习中 4 班级复习结束
        /// </summary>
        public string status { get; set; }
        public string timeReleaseTime { get; set; }
        /// <summary>
        /// 待剥离 0 不定时 1 定时
        /// </summary>
        public string isTimeRelease { get; set; }

        public string finishTime { get; set; }

        public string publishTime { get; set; }
    }
    /// <summary>
    /// 章节信息
    /// </summary>
    [Serializable]
    public class PaperChapter : ModelBase
    {
        /// <summary>
        /// Each chapter starts with its own empty question collection. The setter notifies only
        /// when a different collection instance is assigned.
        /// </summary>
        private ObservableCollection<QuestionModel> _displayQuestions = new ObservableCollection<QuestionModel>();
        /// <summary>
        /// 当前章节需要显示的试题（界面上需要显示的）
        /// </summary>
        public ObservableCollection<QuestionModel> DisplayQuestions
        {
            get { return _displayQuestions; }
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
        /// 章节试题列表
        /// </summary>
        public List<PaperQuestion> paperQuestionList { get; set; }
        /// <summary>
        /// 节名称
        /// </summary>
        public string partName { get; set; }
        /// <summary>
        /// 节序号
        /// </summary>
        public string partNo { get; set; }
        /// <summary>
        /// 节分值
        /// </summary>
        public string partScore { get; set; }


    }
    /// <summary>
    /// Plain serialisable question entry within a chapter. Scores, sequence numbers and flags are
    /// all strings, and any totals built from questionScore must parse them.
    /// </summary>
    [Serializable]
    public class PaperQuestion
    {
        /// <summary>
        /// 试题id
        /// </summary>
        public string questionId { get; set; }
        /// <summary>
        /// 分值
        /// </summary>
        public string questionScore { get; set; }
        /// <summary>
        /// 题号
        /// </summary>
        public string questionSequence { get; set; }
        /// <summary>
        /// 类型题型Id
        /// </summary>
        public string typeLevel { get; set; }
        /// <summary>
        /// 知识点名称（一般用于解析部分）
        /// </summary>
        public string typeLevelName { get; set; }
        public string subThemesName { get; set; }
        /// <summary>
        /// 是否必做
        /// </summary>
        public string isEssential { get; set; }
        /// <summary>
        /// 试题分析类型
        /// 0 表示录入 1 表示图
        /// </summary>
        private string _analysisType = "0";
        /// <summary>
        /// Backed by a field that defaults to "0". If JSON omits analysisType, Newtonsoft never
        /// calls the setter and the value stays "0".
        /// </summary>
        public string analysisType
        {
            get { return _analysisType; }
            set { _analysisType = value; }
        }

        /// <summary>
        /// Child questions have no childQuestList of their own, so the question tree is at most two
        /// levels deep.
        /// </summary>
        public List<PaperSubQuestion> childQuestList { get; set; }
        public List<Knowledge> knowledgeList { get; set; }
    }
    /// <summary>
    /// Repeats the id, score and sequence of PaperQuestion but has no type-level, essential or
    /// analysis fields.
    /// </summary>
    [Serializable]
    public class PaperSubQuestion
    {
        /// <summary>
        /// 试题id
        /// </summary>
        public string questionId { get; set; }
        /// <summary>
        /// 分值
        /// </summary>
        public string questionScore { get; set; }
        /// <summary>
        /// 题号
        /// </summary>
        public string questionSequence { get; set; }

        public List<Knowledge> knowledgeList { get; set; }
    }
    /// <summary>
    /// Wraps a single knowledgeId, so both question levels reference knowledge points by id only.
    /// </summary>
    [Serializable]
    public class Knowledge
    {
        public string knowledgeId { get; set; }
    }
}
