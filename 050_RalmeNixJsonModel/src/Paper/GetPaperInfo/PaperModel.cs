/*
 * Holds the serializable data for a paper and its display state. PaperList is the root: it holds
 * chapters, game template settings and rules, class and group publishing records down to students,
 * layers (PaperLevel) and the questions shown on screen. ChildQuestion, Answer, ResultPic,
 * NoteFileList and File describe question content and attachments. PaperList and PaperLevel
 * inherit ModelBase and raise notices through RaisePropertyChanged, some setters only when the
 * value differs. QuestionProperty implements INotifyPropertyChanged itself and raises on each set,
 * and the Visibility and SolidColorBrush members tie these models to WPF.
 */
using RalmeNix.JsonModel.Public;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Paper.GetPaperInfo
{
    /// <summary>
    /// One answer record, as used in ChildQuestion.myAnswerList. Score and sequence number are
    /// strings, so parse them before sorting or summing: as text, "10" sorts before "9".
    /// </summary>
    [Serializable]
    public class Answer
    {
        public string content { get; set; }
        public string score { get; set; }
        public string sequenceno { get; set; }
        public string result { get; set; }
    }

    /// <summary>
    /// One result picture in ChildQuestion.resultPicList. resultPicSequence is also text, so
    /// ordering pictures needs a numeric parse for the same reason as Answer.
    /// </summary>
    [Serializable]
    public class ResultPic
    {
        public string resultPicName { get; set; }
        public string resultPicPath { get; set; }
        public string resultPicType { get; set; }

        public string resultPicSequence { get; set; }

        public string fileId { get; set; }

        public string fileFormat { get; set; }
    }
    /// <summary>
    /// One note attachment in ChildQuestion.noteFileList. It holds the same six pieces of data as
    /// File but spells two members differently (filename and localpath against fileName and
    /// localPath). An instance of one therefore cannot stand in for the other, and copying between
    /// them must map those names by hand.
    /// </summary>
    [Serializable]
    public class NoteFileList
    {
        public string fileId { get; set; }
        public string type { get; set; }
        public string filename { get; set; }
        public string size { get; set; }
        public string localpath { get; set; }
        public string streamPath { get; set; }
    }
    /// <summary>
    /// One child question. ParentQuestionId holds the id of the question it belongs to. The lists
    /// itemList, answerList and knowledgeList sit beside the answerer's own myAnswerList and
    /// resultPicList and the grading pair score and result. Every non-list member, such as
    /// isAutoMark, defaultScore or sequenceNo, is a string.
    /// </summary>
    [Serializable]
    public class ChildQuestion
    {
        public string childId { get; set; }
        public string questionType { get; set; }

        public string questionTypeName { get; set; }
        public string typeLevel { get; set; }
        public string typeLevelName { get; set; }
        public string typeLevelLabelId { get; set; }
        public string typeLevelLabelName { get; set; }
        public string isAutoMark { get; set; }
        [RalmeNix.JsonModel.Attributes.RichText]
        public string title { get; set; }
        [RalmeNix.JsonModel.Attributes.RichText]
        public string note { get; set; }
        public List<ItemList> itemList { get; set; }
        public string defaultScore { get; set; }
        public string sequenceNo { get; set; }
        public string questionSequence { get; set; }
        public List<AnswerList> answerList { get; set; }
        public string itemEmpty { get; set; }
        public string rowlable { get; set; }
        public List<NoteFileList> noteFileList { get; set; }
        /// <summary>
        /// File here is the class declared in this namespace, not System.IO.File; System.IO is not
        /// imported, so the name resolves to the local type.
        /// </summary>
        public List<File> fileList { get; set; }
        public string ParentQuestionId { get; set; }

        public List<ResultPic> resultPicList { get; set; }
        public List<Answer> myAnswerList { get; set; }

        public List<RalmeNix.JsonModel.Question.Knowledgelist> knowledgeList { get; set; }

        /// <summary>
        /// The result property wraps this field with no extra logic; it stays null until assigned.
        /// </summary>
        private string _result = null;

        public string result
        {
            get { return _result; }
            set { _result = value; }
        }

        public string score { get; set; }

        /// <summary>
        /// Starts as "1" rather than null, so a ChildQuestion whose sequenceRelated is never
        /// assigned reports "1".
        /// </summary>
        private string _sequenceRelated="1";
        public string sequenceRelated { get { return _sequenceRelated; } set { _sequenceRelated = value; } }

        public string isRecommend { get; set; }
    }
    /// <summary>
    /// One chapter of a paper, with its name, score and order held as strings. It carries questions
    /// twice: QuestionList, a public field typed as the question detail model, and
    /// paperQuestionList, a property. Nothing here keeps the two in step.
    /// </summary>
    [Serializable]
    public class PaperChapterList
    {
        public string chapterId { get; set; }
        public string chapterName { get; set; }
        public string chapterScore { get; set; }
        public string chapterSequence { get; set; }

        /// <summary>
        /// Because QuestionList is a field rather than a property, it cannot be a WPF binding path.
        /// The collection itself still reports item adds and removes to whoever holds it.
        /// </summary>
        public global::System.Collections.ObjectModel.ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> QuestionList;
        public List<PaperQuestionList> paperQuestionList { get; set; }
    }
    /// <summary>
    /// Pairs a chapter with the book it belongs to, each by id and name.
    /// </summary>
    [Serializable]
    public class ChapterInfo
    {
        public string bookId { get; set; }
        public string bookName { get; set; }
        public string chapterId { get; set; }
        public string chapterName { get; set; }
    }
    /// <summary>
    /// Display flags for one question view. Each setter stores the value and raises PropertyChanged
    /// with its own name on every assignment, even when the value is unchanged, so setting true
    /// twice notifies twice. The names passed are string literals and must match the property names
    /// exactly for bindings to refresh.
    /// </summary>
    [Serializable]
    public class QuestionProperty: global::System.ComponentModel.INotifyPropertyChanged
    {
        private bool _IsAnalysisNullShow = false;
        public bool IsAnalysisNullShow
        {
            get { return _IsAnalysisNullShow; }
            set
            {
                _IsAnalysisNullShow = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsAnalysisNullShow"));
            }
        }
        private bool _IsCorrectAnswer = false;
        public bool IsCorrectAnswer
        {
            get { return _IsCorrectAnswer; }
            set
            {
                _IsCorrectAnswer = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsCorrectAnswer"));
            }
        }
        private bool _IsReferenceAnswerShow = false;
        public bool IsReferenceAnswerShow
        {
            get { return _IsReferenceAnswerShow; }
            set
            {
                _IsReferenceAnswerShow = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsReferenceAnswerShow"));
            }
        }
        private bool _IsAnswerSelect = false;
        public bool IsAnswerSelect
        {
            get { return _IsAnswerSelect; }
            set
            {
                _IsAnswerSelect = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsAnswerSelect"));
            }
        }
        private bool _IsBtnAswerShow = false;
        public bool IsBtnAswerShow
        {
            get { return _IsBtnAswerShow; }
            set
            {
                _IsBtnAswerShow = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsBtnAswerShow"));
            }
        }
        /// <summary>
        /// Unlike the other backing fields, this one is public. Writing it directly skips
        /// PropertyChanged, so bound views refresh only when bdPropertyShow is set.
        /// </summary>
        public bool _bdPropertyShow = false;
        public bool bdPropertyShow
        {
            get { return _bdPropertyShow; }
            set
            {
                _bdPropertyShow = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("bdPropertyShow"));
            }
        }
        /// <summary>
        /// An auto-property serves as the backing store here and for _IsRight; it starts false like
        /// the plain fields.
        /// </summary>
        private bool _IsBorderShow { get; set; }
        public bool IsBorderShow
        {
            get { return _IsBorderShow; }
            set
            {
                _IsBorderShow = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsBorderShow"));
            }
        }
        private bool _IsBorderLine = false;
        public bool IsBorderLine
        {
            get { return _IsBorderLine; }
            set
            {
                _IsBorderLine = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsBorderLine"));
            }
        }
        private bool _IsRight { get; set; }
        public bool IsRight
        {
            get { return _IsRight; }
            set 
            { 
                _IsRight = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsRight"));
            }
        }
        private bool _txtDetailShow = false;
        public bool txtDetailShow
        {
            get { return _txtDetailShow; }
            set 
            { 
                _txtDetailShow=value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("txtDetailShow"));
            }
        }

        private bool _IsAnalysisShow = false;
        public bool IsAnalysisShow
        {
            get { return _IsAnalysisShow; }
            set { _IsAnalysisShow = value;
            this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsAnalysisShow"));
            }
        }
        private bool bdRightOrMistakeStyle = false;
        public bool BdRightOrMistakeStyle
        {
            get { return bdRightOrMistakeStyle; }
            set 
            { 
                bdRightOrMistakeStyle = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("BdRightOrMistakeStyle"));
            }
        }
        private bool bdAnserOrAnalysisStyle = false;
        public bool BdAnserOrAnalysisStyle
        {
            get { return bdAnserOrAnalysisStyle; }
            set 
            { 
                bdAnserOrAnalysisStyle = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("BdAnserOrAnalysisStyle"));
            }
        }
        private bool _IsStudentAnswerShow = false;
        public bool IsStudentAnswerShow
        {
            get { return _IsStudentAnswerShow; }
            set 
            { 
                _IsStudentAnswerShow = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsStudentAnswerShow"));
            }
        }
        private bool _IsBtnAnalysisShow = false;
        public bool IsBtnAnalysisShow
        {
            get { return _IsBtnAnalysisShow; }
            set 
            { 
                _IsBtnAnalysisShow = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsBtnAnalysisShow"));
            }
        }
        
        private bool _IsTeachingSystemName = false;
        public bool IsTeachingSystemName
        {
            get { return _IsTeachingSystemName; }
            set
            {
                _IsTeachingSystemName = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsTeachingSystemName"));
            }
        }
        private bool _IsAnswerAndAnalysisShow = false;
        public bool IsAnswerAndAnalysisShow
        {
            get { return _IsAnswerAndAnalysisShow; }
            set
            {
                _IsAnswerAndAnalysisShow = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsAnswerAndAnalysisShow"));
            }
        }
        private bool _isQuestionExplainShow = false;
        public bool IsQuestionExplainShow
        {
            get { return _isQuestionExplainShow; }
            set
            {
                _isQuestionExplainShow = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsQuestionExplainShow"));
            }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged when at least one handler is attached and does nothing otherwise.
        /// Every setter in this class calls it after storing the value, so handlers see the new
        /// value.
        /// </summary>
        protected void OnPropertyChanged(global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }
    }

    /// <summary>
    /// One attached file in ChildQuestion.fileList, with size kept as a string.
    /// </summary>
    [Serializable]
    public class File
    {
        public string fileId { get; set; }
        public string type { get; set; }
        public string size { get; set; }
        public string fileName { get; set; }
        public string localPath { get; set; }
        public string streamPath { get; set; }
    }

    /// <summary>
    /// The paper model: metadata strings from createDate to endDate, game template data with its
    /// rules, per-class publishing records, layers and the questions shown. Only some members raise
    /// notices: paperId, paperLevelList, DisplayQuestions, classList, the two visibility
    /// properties, BackHierarchyName, Percent and parentsignature. Plain auto-properties such as
    /// title or totalScore change silently.
    /// </summary>
    [Serializable]
    public class PaperList: RalmeNix.LaunchMVVM.Model.ModelBase
    {
        public string createDate { get; set; }
        public string grade { get; set; }
        public string gradeName { get; set; }
        public List<PaperChapterList> paperChapterList { get; set; }

        private string _paperId;
        public string paperId
        {
            get { return _paperId; }
            set
            {
                // The guard skips the notice when the same id is assigned again. String inequality
                // compares values, so assigning an equal but separate string also raises nothing.
                if (_paperId != value)
                {
                    _paperId = value;
                    this.RaisePropertyChanged("paperId");
                }
            }
        }

        /// <summary>
        /// 试卷Json文件在服务器上的路径
        /// </summary>
        public string jsonpath { get; set; }
        public string md5 { get; set; }
        public string paperCode { get; set; }
        public string section { get; set; }
        public string sectionName { get; set; }
        public string status { get; set; }
        public string statusName { get; set; }
        public string subjectId { get; set; }
        public string subjectName { get; set; }
        public string term { get; set; }
        public string termName { get; set; }
        public string title { get; set; }
        public string totalScore { get; set; }
        public string type { get; set; }
        public string typeName { get; set; }
        public string useTime { get; set; }
        public string passScore { get; set; }
        public string excellentScore { get; set; }
        public string version { get; set; }
        public string detail { get; set; }
        public string creatorId { get; set; }
        public string creatorName { get; set; }
        public string publishVersion { get; set; }
        public string keyword { get; set; }
        public string avgDegree { get; set; }
        public string share { get; set; }
        public string shareName { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }

        /// <summary>
        /// 试卷游戏关联的游戏模板ID
        /// </summary>
        public string gameTemplateId { get; set; }
        /// <summary>
        /// 试卷游戏模板名称
        /// </summary>
        public string gameTemplateName { get; set; }
        /// <summary>
        /// 游戏名称，可修改
        /// </summary>
        public string gameName { get; set; }
        /// <summary>
        /// 游戏描述，可修改
        /// </summary>
        public string gameDiscription { get; set; }
        /// <summary>
        /// 游戏主体文件路径，游戏模板的主体文件路径
        /// </summary>
        public string gamePath { get; set; }
        /// <summary>
        /// 游戏封面图片路径，游戏模板的封面图片的路径
        /// </summary>
        public string gameCoverPath { get; set; }
        /// <summary>
        /// 游戏模板规则定义
        /// </summary>
        public List<QuestionRule> ruleList { get; set; }
        /// <summary>
        /// 游戏支持层级的方式以及个数
        /// OneLevel：一层，支持一种方式的分层
        /// TwoLevel：二层，支持两种方式的分层(例如同时支持层级一和层级二的分层方式)
        /// ThreeLevel：三层(目前不支持)
        /// </summary>
        public string supportLevel { get; set; }
        /// <summary>
        /// 游戏ID
        /// </summary>
        public string gameId { get; set; }
        /// <summary>
        /// 试卷游戏的压缩文件路径，包含支持html5运行的完整游戏源码，zip文件
        /// </summary>
        public string zipPath { get; set; }

        public List<gameClass> gameClassList { get; set; }

        /// <summary>
        /// There is no initializer, so paperLevelList is null until assigned, while
        /// DisplayQuestions and classList start as empty collections. Null-check it before adding
        /// layers.
        /// </summary>
        private global::System.Collections.ObjectModel.ObservableCollection<PaperLevel> _paperLevelList;
        public global::System.Collections.ObjectModel.ObservableCollection<PaperLevel> paperLevelList
        {
            get
            {
                return _paperLevelList;
            }
            set
            {
                // ObservableCollection has no equality operator of its own, so this compares
                // references. Reassigning the same instance raises nothing, but a new collection
                // with identical items raises a notice.
                if (this._paperLevelList != value)
                {
                    _paperLevelList = value;
                    this.RaisePropertyChanged("paperLevelList");
                }
            }
        }

        public string pmodel { get; set; }

        /// <summary>
        /// A public field, not a property, so no notice is raised when it is replaced. It holds
        /// ClassGroupInfo records, each with its groups and their students.
        /// </summary>
        public List<ClassGroupInfo> classGroupList;

        /// <summary>
        /// 展示界面上的试题
        /// </summary>
        public global::System.Collections.ObjectModel.ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> AllQuestionList;
        /// <summary>
        /// Starts empty rather than null, so a view can bind to it and callers can add questions
        /// before any assignment.
        /// </summary>
        private global::System.Collections.ObjectModel.ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> _displayQuestions = new global::System.Collections.ObjectModel.ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>();
        public global::System.Collections.ObjectModel.ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> DisplayQuestions
        {
            get { return _displayQuestions; }
            set
            {
                if (this._displayQuestions != value)
                {
                    _displayQuestions = value;
                    this.RaisePropertyChanged("DisplayQuestions");
                }
            }
        }


        /// <summary>
        /// 试卷的级别的可见性
        /// </summary>
        private global::System.Windows.Visibility isLayerControlVisibility = global::System.Windows.Visibility.Collapsed;

        /// <summary>
        /// 试卷的级别的可见性
        /// </summary>
        public global::System.Windows.Visibility IsLayerControlVisibility
        {
            get { return isLayerControlVisibility; }
            // IsLayerControlVisibility and LayerControlVisibility below use separate fields, both
            // starting Collapsed. Setting one leaves the other unchanged, and only this one skips
            // the notice when the value is the same.
            set
            {
                if (this.isLayerControlVisibility != value)
                {
                    isLayerControlVisibility = value;
                    this.RaisePropertyChanged("IsLayerControlVisibility");
                }
            }
        }

        private string backHierarchyName;
        /// <summary>
        /// 用于回退到下一个层级的显示
        /// </summary>
        public string BackHierarchyName
        {
            get { return backHierarchyName; }
            set
            {
                if (this.backHierarchyName != value)
                {
                    backHierarchyName = value;
                    this.RaisePropertyChanged("BackHierarchyName");
                }
            }
        }

        /// <summary>
        /// Held as a string, so whoever sets it does the formatting. The guard compares text, so
        /// "50" and "50.0" count as different values.
        /// </summary>
        private string percent;
        /// <summary>
        /// 完成当前层级的百分比，由于班级级别的百分比
        /// </summary>
        public string Percent
        {
            get { return percent; }
            set
            {
                if (this.percent != value)
                {
                    percent = value;
                    this.RaisePropertyChanged("Percent");
                }
            }
        }

        /// <summary>
        /// Starts empty like DisplayQuestions. The setter compares references, so swapping in a new
        /// list raises a notice even when it holds the same classes.
        /// </summary>
        private global::System.Collections.ObjectModel.ObservableCollection<ClassInfo> _classList = new global::System.Collections.ObjectModel.ObservableCollection<ClassInfo>();
        public global::System.Collections.ObjectModel.ObservableCollection<ClassInfo> classList
        {
            get
            {
                return _classList;
            }
            set
            {
                if (this._classList != value)
                {
                    _classList = value;
                    this.RaisePropertyChanged("classList");
                }
            }
        }
        private global::System.Windows.Visibility _layerControlVisibility = global::System.Windows.Visibility.Collapsed;
        public global::System.Windows.Visibility LayerControlVisibility
        {
            get { return _layerControlVisibility; }
            // There is no equality guard, so every assignment raises LayerControlVisibility, even
            // Collapsed over Collapsed.
            set
            {
                _layerControlVisibility = value;
                this.RaisePropertyChanged("LayerControlVisibility");
            }
        }
        public string isAllowEdit { get; set; }
        public string autoGroupId { get; set; }
        public string wordPath { get; set; }
        public string isAllowDownload { get; set; }

        private string _parentsignature;
        public string parentsignature
        {
            get { return _parentsignature; }
            // Raises a notice on every assignment, unlike the guarded setters above.
            set
            {
                _parentsignature = value;
                this.RaisePropertyChanged("parentsignature");
            }
        }
    }
    /// <summary>
    /// One question-type rule of the game template, listed in PaperList.ruleList. itemCount and
    /// columnCount are strings, so a value such as "12" must be parsed with int.Parse before any
    /// arithmetic.
    /// </summary>
    [Serializable]
    public class QuestionRule
    {
        /// <summary>
        /// 试卷的题型要求规则ID
        /// </summary>
        public string ruleId { get; set; }
        /// <summary>
        /// 模板ID
        /// </summary>
        public string templateId { get; set; }
        /// <summary>
        /// 题型(选择题、填空题)
        /// </summary>
        public string questionType { get; set; }
        /// <summary>
        /// 题目数目
        /// </summary>
        public string itemCount { get; set; }
        /// <summary>
        /// 列数
        /// </summary>
        public string columnCount { get; set; }
    }
    /// <summary>
    /// Publishing status of a paper for one class, kept in PaperList.classList. gameClass has the
    /// same seven members under the same names but is a separate type, so moving data between the
    /// two lists means copying each field.
    /// </summary>
    [Serializable]
    public class ClassInfo
    {
        public string classId { get; set; }
        public string className { get; set; }
        public string status { get; set; }
        public string timeReleaseTime { get; set; }
        public string isTimeRelease { get; set; }
        public string finishTime { get; set; }
        public string publishTime { get; set; }
    }

    [Serializable]
    public class gameClass
    {
        public string classId { get; set; }
        public string className { get; set; }
        public string isTimeRelease { get; set; }
        public string timeReleaseTime { get; set; }
        public string finishTime { get; set; }
        public string status { get; set; }

        public string publishTime { get; set; }
    }

    /// <summary>
    /// Publishing settings for one class with its groups: ClassGroupInfo holds GroupInfo entries,
    /// each holding StudentInfo entries, which gives a class, group and student tree. canResubmit
    /// here differs in case from canReSubmit on PublishClassInfo, so code copying between the two
    /// must map that name by hand.
    /// </summary>
    [Serializable]
    public class ClassGroupInfo
    {
        public string classId { get; set; }
        public string className { get; set; }
        public string status { get; set; }
        /// <summary>
        /// 是否允许学生未完成答题的时候提前打开查看
        /// </summary>
        public string isAllowEval { get; set; }
        /// <summary>
        /// 选择此项后，在截止前，学生允许重新提交试卷，教师端会显示此设置与当前试卷的关联。
        /// </summary>
        public string canResubmit { get; set; }
        public string isTimeRelease { get; set; }
        public string timeReleaseTime { get; set; }
        public string isTimeLimit { get; set; }
        public string finishTime { get; set; }
        public List<GroupInfo> groupList { get; set; }
    }
    /// <summary>
    /// isPublish is stored per group, so groups within one class each carry their own value.
    /// </summary>
    [Serializable]
    public class GroupInfo
    {
        public string groupId { get; set; }
        public string groupName { get; set; }
        public string isPublish { get; set; }
        public List<StudentInfo> studentList { get; set; }
    }
    [Serializable]
    public class StudentInfo
    {
        public string userId { get; set; }
        public string userName { get; set; }
        public string status { get; set; }
    }
    /// <summary>
    /// One layer of the paper, with its name, order, accuracy and response rate, its own chapters,
    /// a page index and selected-question details. levelName, accuracy, responseRate, levelOrder
    /// and IsSelectLeveled raise a notice only when the value changes. The other notifying setters
    /// raise on every assignment, and IsUpgradeExcercise raises none.
    /// </summary>
    [Serializable]
    public class PaperLevel : RalmeNix.LaunchMVVM.Model.ModelBase
    {
        /// <summary>
        /// Backing field for LevelQuestionInfoVisibility further down; it starts Collapsed.
        /// </summary>
        private global::System.Windows.Visibility _levelQuestionInfoVisibility = global::System.Windows.Visibility.Collapsed;

        private string _levelName;
        public string levelName
        {
            get { return _levelName; }
            set
            {
                if (this._levelName != value)
                {
                    _levelName = value;
                    this.RaisePropertyChanged("levelName");
                }
            }
        }

        private string _accuracy;
        public string accuracy
        {
            get { return _accuracy; }
            set
            {
                if (this._accuracy != value)
                {
                    _accuracy = value;
                    this.RaisePropertyChanged("accuracy");
                }
            }
        }

        private string _responseRate;
        public string responseRate
        {
            get { return _responseRate; }
            set
            {
                if (this._responseRate != value)
                {
                    _responseRate = value;
                    this.RaisePropertyChanged("responseRate");
                }
            }
        }

        private string _levelOrder;
        public string levelOrder
        {
            get { return _levelOrder; }
            set
            {
                if (this._levelOrder != value)
                {
                    _levelOrder = value;
                    this.RaisePropertyChanged("levelOrder");
                }
            }
        }
        private bool _isSelectLeveled;

        /// <summary>
        /// 是否已经选中
        /// </summary>
        public bool IsSelectLeveled
        {
            get { return _isSelectLeveled; }
            set
            {
                if (this._isSelectLeveled != value)
                {
                    _isSelectLeveled = value;
                    this.RaisePropertyChanged("IsSelectLeveled");
                }
            }
        }

        /// <summary>
        /// Each PaperLevel parses the hex colour string through ColorConverter and builds its own
        /// brush when constructed. The brush is not frozen, so it belongs to the thread that
        /// created the PaperLevel; build layers on the UI thread if views will use this brush.
        /// </summary>
        private global::System.Windows.Media.SolidColorBrush layerBackground = new global::System.Windows.Media.SolidColorBrush((global::System.Windows.Media.Color)global::System.Windows.Media.ColorConverter.ConvertFromString("#DADEE9"));
        /// <summary>
        /// The attribute attaches to LayerBackground despite the blank line that follows it.
        /// </summary>
        [RalmeNix.JsonModel.Attributes.IgnoreRichText]

        public global::System.Windows.Media.SolidColorBrush LayerBackground
        {
            get { return layerBackground; }
            set
            {
                layerBackground = value;
                this.RaisePropertyChanged("LayerBackground");
            }
        }

        public List<PaperChapterList> paperChapterList { get; set; }

        /// <summary>
        /// A plain getter and setter with no notice, so views bound to IsUpgradeExcercise do not
        /// refresh when it changes.
        /// </summary>
        private bool _isUpgradeExcercise = false;
        public bool IsUpgradeExcercise
        {
            get { return _isUpgradeExcercise; }
            set { _isUpgradeExcercise = value; }
        }

        /// <summary>
        /// 记录当前分层的页码
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// There is no initializer, so SelectQuestionInfoList is null until assigned. Its setter
        /// raises a notice even when the same collection is assigned again.
        /// </summary>
        private global::System.Collections.ObjectModel.ObservableCollection<RalmeNix.JsonModel.Paper.SelectQuestionInfo> _selectQuestionInfoList;
        public global::System.Collections.ObjectModel.ObservableCollection<RalmeNix.JsonModel.Paper.SelectQuestionInfo> SelectQuestionInfoList
        {
            get { return _selectQuestionInfoList; }
            set { _selectQuestionInfoList = value;
            this.RaisePropertyChanged("SelectQuestionInfoList");
            }
        }

        public global::System.Windows.Visibility LevelQuestionInfoVisibility
        {
            get { return _levelQuestionInfoVisibility; }
            set
            {
                _levelQuestionInfoVisibility = value;
                this.RaisePropertyChanged("LevelQuestionInfoVisibility");
            }
        }

        /// <summary>
        /// SelectQuestionNumber and AccuracyInfo are set as ready-formatted strings and raise a
        /// notice on every assignment.
        /// </summary>
        private string _selectQuestionNumber;
        public string SelectQuestionNumber
        {
            get
            {
                return _selectQuestionNumber;
            }
            set
            {
                _selectQuestionNumber = value;
                this.RaisePropertyChanged("SelectQuestionNumber");
            }
        }
        private string _accuracyInfo;
        public string AccuracyInfo
        {
            get
            {
                return _accuracyInfo;
            }
            set
            {
                _accuracyInfo = value;
                this.RaisePropertyChanged("AccuracyInfo");
            }
        }
    }
}
