/*
 * Defines the getQuestionResourceList portal exchange. The request carries filter flags, chapter,
 * theme, template and paper ids, search conditions, ordering and pagination. Its portal attribute
 * asks for search-list caching in the resource center module. The response returns per-type counts
 * and a list of question models. Each question is a bindable model whose alias properties expose
 * its own fields under the same names that Content and resource use, while item and
 * QuestionComment describe nested entries and the comment.
 */
namespace RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Enum;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Question;
    using RalmeNix.JsonModel.ResourceOperate.getResourceList;
    using RalmeNix.LaunchMVVM.Model;
    using Newtonsoft.Json;
    using global::System.Collections.Generic;
    using global::System.Collections.ObjectModel;

    [Portal(ProtalName="getQuestionResourceList", IsNeedCache=true, CacheType=CacheType.SearchList, Module=ModuleEnum.ResourceCenter)]
    public class GetQuestionResourceListReq : IReqBase
    {
        /// <summary>
        /// Filter flags such as recommend, errorQuestion and myFavorite are strings, not bools.
        /// </summary>
        public string recommend { get; set; }

        public string errorQuestion { get; set; }

        public string myFavorite { get; set; }

        public string chapterId { get; set; }

        public string themeId { get; set; }

        public string template { get; set; }

        public string paperId { get; set; }

        public List<SearchCondition> searchConditionList { get; set; }

        public List<OrderMethod> orderMethodList { get; set; }

        public Pagination pagination { get; set; }
    }

    /// <summary>
    /// Carries the same portal name as the request but no caching arguments.
    /// </summary>
    [Portal(ProtalName="getQuestionResourceList")]
    public class GetQuestionResourceListResp : IRespBase
    {
        /// <summary>
        /// Uses resourceNum from the getResourceList namespace, so its IsChecked and Num bindings
        /// behave as they do there.
        /// </summary>
        public ObservableCollection<resourceNum> resourceNumList { get; set; }

        public ObservableCollection<question> questionList { get; set; }

        public ServerResult serverResult { get; set; }
    }

    public class question : ModelBase, IResourceCache, IResourceKey
    {
        /// <summary>
        /// Defaults to "1", so a payload without this key leaves that value in place.
        /// </summary>
        private string _sequenceRelated = "1";
        private bool _isChecked;
        private bool _enable;
        private int _cycleNum;

        public QuestionComment comment { get; set; }

        public ObservableCollection<file> noteFileList { get; set; }

        public List<teachingMaterialInfo> teachingMaterialList { get; set; }

        public List<Knowledgelist> knowledgeList { get; set; }

        public ObservableCollection<item> itemList { get; set; }

        public ObservableCollection<answer> answerList { get; set; }

        public ObservableCollection<childQuestion> childQuestionList { get; set; }

        public ObservableCollection<file> fileList { get; set; }

        public string background { get; set; }

        public string clickTimes { get; set; }

        public string clientCode { get; set; }

        public string createTime { get; set; }

        public string creator { get; set; }

        public string creatorName { get; set; }

        public string defaultScore { get; set; }

        public string degree { get; set; }

        public string degreeName { get; set; }

        public string favoriteFlag { get; set; }

        public string grade { get; set; }

        public string isAutoMark { get; set; }

        public string contentType { get; set; }

        public string subContentType { get; set; }

        public string format { get; set; }

        /// <summary>
        /// Unlike in Content and resource, sectionId here maps to paragraphId, not to
        /// schoolSection, which is a separate property below.
        /// </summary>
        public string sectionId
        {
            get => 
                this.paragraphId;
            set => 
                this.paragraphId = value;
        }

        public string gradeId
        {
            get => 
                this.grade;
            set => 
                this.grade = value;
        }

        public string termId
        {
            get => 
                this.term;
            set => 
                this.term = value;
        }

        public string shareRange { get; set; }

        public string creatorId
        {
            get => 
                this.creator;
            set => 
                this.creator = value;
        }

        /// <summary>
        /// questionType reads and writes typeLevel, so both names show the same stored value.
        /// </summary>
        public string questionType
        {
            get => 
                this.typeLevel;
            set => 
                this.typeLevel = value;
        }

        /// <summary>
        /// JsonIgnore keeps this state out of JSON, and the setter raises a notification on every
        /// assignment, as Enable's does.
        /// </summary>
        [JsonIgnore]
        public bool IsChecked
        {
            get => 
                this._isChecked;
            set
            {
                this._isChecked = value;
                base.RaisePropertyChanged("IsChecked");
            }
        }

        [JsonIgnore]
        public bool Enable
        {
            get => 
                this._enable;
            set
            {
                this._enable = value;
                base.RaisePropertyChanged("Enable");
            }
        }

        /// <summary>
        /// Unlike IsChecked and Enable, cycleNum is serialized as well as bindable.
        /// </summary>
        public int cycleNum
        {
            get => 
                this._cycleNum;
            set
            {
                this._cycleNum = value;
                base.RaisePropertyChanged("cycleNum");
            }
        }

        /// <summary>
        /// The getter always returns "1" and the setter discards its value, so a deserialized value
        /// is dropped and serialization writes "1".
        /// </summary>
        public string isAllowEdit
        {
            get => 
                "1";
            set
            {
            }
        }

        public string isDownload { get; set; }

        public string isEssential { get; set; }

        public string itemEmpty { get; set; }

        public string isitemrandom { get; set; }

        public string sequenceRelated
        {
            get => 
                this._sequenceRelated;
            set => 
                this._sequenceRelated = value;
        }

        public string lastUpdateTime { get; set; }

        public string note { get; set; }

        public string numprow { get; set; }

        public string orgId { get; set; }

        public string orgName { get; set; }

        public string paragraphId { get; set; }

        public string subject { get; set; }

        public string subjectId { get; set; }

        public string term { get; set; }

        public string questionCode { get; set; }

        /// <summary>
        /// The resource* aliases map id, version, code and name onto questionId, version,
        /// questionCode and title, so setting either name updates the one stored value.
        /// </summary>
        public string resourcesId
        {
            get => 
                this.questionId;
            set => 
                this.questionId = value;
        }

        public string resourceVersion
        {
            get => 
                this.version;
            set => 
                this.version = value;
        }

        public string resourceCode
        {
            get => 
                this.questionCode;
            set => 
                this.questionCode = value;
        }

        public string questionId { get; set; }

        public string questionSequence { get; set; }

        public string questionTypeName { get; set; }

        public string referTimes { get; set; }

        public string resourcesName
        {
            get => 
                this.title;
            set => 
                this.title = value;
        }

        public string resPackagePath { get; set; }

        public string rightPeopleNum { get; set; }

        public string rowlable { get; set; }

        public string schoolSection { get; set; }

        public int submitState { get; set; }

        public string title { get; set; }

        public string typeLevelLabelId { get; set; }

        public string typeLevelLabelName { get; set; }

        public string typeLevelName { get; set; }

        public string typeLevel { get; set; }

        public string status { get; set; }

        public string version { get; set; }

        public string wrongPeopleNum { get; set; }

        /// <summary>
        /// jsonPath, UnSyncTimes and Reserve are marked JsonIgnore, so they exist only in memory.
        /// </summary>
        [JsonIgnore]
        public string jsonPath { get; set; }

        /// <summary>
        /// A plain auto-property that defaults to false, unlike Content, where it always reads
        /// true.
        /// </summary>
        public bool isCanQuery { get; set; }

        [JsonIgnore]
        public long UnSyncTimes { get; set; }

        [JsonIgnore]
        public string Reserve { get; set; }

        /// <summary>
        /// Stored separately from creatorName above. The two differ only in letter case and are not
        /// linked.
        /// </summary>
        public string CreatorName { get; set; }

        public string updateTime { get; set; }

        public string updateUser { get; set; }

        public string updateUserName { get; set; }
    }

    public class item
    {
        public string content { get; set; }

        public string sequenceNo { get; set; }

        public ObservableCollection<file> fileList { get; set; }

        public string colNo { get; set; }

        /// <summary>
        /// width and height are ints here, while page and file sizes elsewhere in these models are
        /// strings.
        /// </summary>
        public int width { get; set; }

        public int height { get; set; }
    }

    public class QuestionComment
    {
        public string content { get; set; }

        public string rank { get; set; }
    }
}
