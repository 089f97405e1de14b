/*
 * Holds the JSON and WPF binding model for a classroom vote. VoteModel carries a vote's
 * definition, its VoteItem entries, nested child votes and the statistics read back from the
 * server, with GroupVote, ClassList, GroupInfo, StudentInfo and FileInfo as records nested inside
 * it. Many setters raise PropertyChanged through ModelBase so bound views refresh, and some
 * setters also announce computed properties whose getters derive their values from other fields.
 * Switching a vote between choice and score type through VoteTypeDesign pushes the new type string
 * down to each child vote and each item. The VoteRecord namespaces add request and response pairs
 * tagged with Portal names, and their responses embed VoteModel and PublishVoteInfo.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.Topic;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.ObjectModel;
using System.Windows;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Attributes;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.WebSearch;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Vote;
using RalmeNix.JsonModel.WebSearch.Baidu;

namespace RalmeNix.JsonModel.Vote
{
    /// <summary>
    /// 分组投票数据结构
    /// </summary>
    public class GroupVote
    {
        /// <summary>
        /// Per-group vote statistics. Every member is a plain auto-property filled by
        /// deserialisation, and nothing in this class derives one value from another or raises
        /// change notifications.
        /// </summary>
        public double groupAverage { get; set; }
        public string groupID { get; set; }
        public int groupMember { get; set; }
        public int groupSum { get; set; }
        public int groupVotedNum { get; set; }
        public string groupName { get; set; }
    }

    /// <summary>
    /// Vote definition plus result statistics in one object. The IResourceCache and IResourceKey
    /// members further down hold no storage of their own: they read and write the vote's own
    /// fields, so a cache layer and the vote UI see the same values.
    /// </summary>
    public class VoteModel : ModelBase, IResourceCache, IResourceKey
    {
        /// <summary>
        /// Public backing field. Newtonsoft.Json writes public fields by default, so both
        /// _isVisibility and IsVisibility can appear in the JSON; assigning the field directly
        /// skips the IsVisibility notification.
        /// </summary>
        public Visibility _isVisibility;
        public Visibility IsVisibility
        {
            get { return _isVisibility; }
            set { _isVisibility = value; RaisePropertyChanged("IsVisibility"); }
        }
        /// <summary>
        /// Public backing field like _isVisibility. Views bound to HaveGroup refresh only when the
        /// property is set, not when this field is assigned.
        /// </summary>
        public bool _haveGroup = false;
        public bool HaveGroup
        {
            get
            {
                return _haveGroup;
            }
            set
            {
                _haveGroup = value;
                RaisePropertyChanged("HaveGroup");
            }
        }
        /// <summary>
        /// Public backing field for totalScore. Nothing in this class computes it from the item
        /// scores; it holds whatever was assigned or deserialised.
        /// </summary>
        public int _totalScore = 0;
        public int totalScore
        {
            get
            {
                return _totalScore;
            }
            set
            {
                _totalScore = value;
                RaisePropertyChanged("totalScore");
            }
        }
        /// <summary>
        /// Starts false, so a new model shows only the default subset of entries until IsAll is
        /// set.
        /// </summary>
        public bool _isAll = false;
        /// <summary>
        /// 是否查看全部词条，默认为false
        /// </summary>
        public bool IsAll
        {
            get
            {
                return _isAll;
            }
            set
            {
                _isAll = value;
                RaisePropertyChanged("IsAll");
            }
        }

        /// <summary>
        /// Separate from multiplechoice and MultChoice below; setting one of these does not change
        /// the other.
        /// </summary>
        public bool _isMulChoice = false;
        /// <summary>
        /// 多选默认为FALSE
        /// </summary>
        public bool IsMulChoice
        {
            get
            {
                return _isMulChoice;
            }
            set
            {
                _isMulChoice = value;
                RaisePropertyChanged("IsMulChoice");
            }
        }

        /// <summary>
        /// Public backing field; only the IsChose setter notifies views that the child entries
        /// should show or hide.
        /// </summary>
        public bool _isChose = false;
        /// <summary>
        /// 当IsChose为false时隐藏子词条
        /// </summary>
        public bool IsChose
        {
            get
            {
                return _isChose;
            }
            set
            {
                _isChose = value;
                RaisePropertyChanged("IsChose");
            }
        }

        /// <summary>
        /// Starts at 0 and is changed only by assignment; no code in this class counts submitted
        /// votes into it.
        /// </summary>
        public int _commitVoteSum = 0;
        public int commitVoteSum
        {
            get
            {
                return _commitVoteSum;
            }
            set
            {
                _commitVoteSum = value;
                RaisePropertyChanged("commitVoteSum");
            }
        }

        /// <summary>
        /// The auto-properties from here down to Num raise no notification, so a change made after
        /// binding does not reach the view until something re-reads them.
        /// </summary>
        public Visibility ItemsVisib
        {
            get;
            set;
        }
        public string TopicNum
        {
            get;
            set;
        }
        public List<string> ItemsList
        {
            get;
            set;
        }
        public string TopicName
        {
            get;
            set;
        }
        public string Num
        {
            get;
            set;
        }

        /// <summary>
        /// 分组投票统计
        /// </summary>
        public List<GroupVote> groupVoteList { get; set; }

        #region Form1

        /// <summary>
        /// No change notification, but resourcesId reads and writes this same field.
        /// </summary>
        private string _voteId;
        /// <summary>
        /// 投票ID
        /// </summary>
        public string voteId
        {
            get
            {
                return _voteId;
            }
            set
            {
                _voteId = value;
            }
        }

        /// <summary>
        /// Links a child vote to its parent; childVoteList holds the reverse direction, and nothing
        /// here keeps the two in step.
        /// </summary>
        private string _parentVoteId;
        /// <summary>
        /// 父投票ID
        /// </summary>
        public string parentVoteId
        {
            get
            {
                return _parentVoteId;
            }
            set
            {
                _parentVoteId = value;
            }
        }

        /// <summary>
        /// 资源编码
        /// </summary>
        public string voteCode { get; set; }

        /// <summary>
        /// 资源版本号
        /// </summary>
        public string versionNum { get; set; }

        /// <summary>
        /// Also exposed as resourcesName; the setter raises no notification.
        /// </summary>
        private string _title;
        [RichText]
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// A new vote starts with type "1". VoteTypeDesign and ShowVoteSelectType compare this
        /// string with the enum text, so it must match that text exactly for the choice layout to
        /// be picked.
        /// </summary>
        private string _voteType="1";
        /// <summary>
        /// 投票类型(类型ID)
        /// </summary>
        public string voteType
        {
            get
            {
                return _voteType;
            }
            set
            {
                _voteType = value;
            }
        }

        /// <summary>
        /// Kept as a string, and compared with != so an identical value raises nothing.
        /// </summary>
        private string _sequenceno;
        /// <summary>
        /// 显示顺序
        /// </summary>
        public string sequenceno
        {
            get
            {
                return _sequenceno;
            }
            set
            {
                // Only a real change notifies. It also announces description, UpDisplay,
                // DownDisplay and VoteTitle so any view that shows the order next to those values
                // re-reads them.
                if (_sequenceno != value)
                {
                    _sequenceno = value;
                    RaisePropertyChanged("sequenceno");
                    RaisePropertyChanged("description");
                    RaisePropertyChanged("UpDisplay");
                    RaisePropertyChanged("DownDisplay");
                    RaisePropertyChanged("VoteTitle");


                }
            }
        }


        /// <summary>
        /// Defaults to "1", so MultChoice reads true for a freshly created vote.
        /// </summary>
        private string _multiplechoice = "1";
        /// <summary>
        /// 多选：1表示支持多选；0表示不支持多选
        /// </summary>
        public string multiplechoice
        {
            get
            {
                return _multiplechoice;
            }
            set
            {
                _multiplechoice = value;
            }
        }

        /// <summary>
        /// 是否发布(0=草稿,1=发布)
        /// </summary>
        public bool published { get; set; }

        /// <summary>
        /// Replacing the whole collection raises itemList; adding or removing items is reported by
        /// the ObservableCollection itself.
        /// </summary>
        private ObservableCollection<VoteItem> _itemList;
        /// <summary>
        /// 投票下包含的词条
        /// </summary>
        public ObservableCollection<VoteItem> itemList
        {
            get { return _itemList; }
            set
            {
                _itemList = value;
                RaisePropertyChanged("itemList");
            }
        }

        /// <summary>
        /// 子投票列表
        /// </summary>
        public ObservableCollection<VoteModel> childVoteList { get; set; }

        /// <summary>
        /// 来源类型(1=从备课接口获取,2=从任务培训智能接口获取,3=教师卡片添加获取)
        /// </summary>
        public string sourcetype { get; set; }

        public string description { get; set; }

        /// <summary>
        /// 创建者Id
        /// </summary>
        public string creatorId { get; set; }

        /// <summary>
        /// 试题类型
        /// </summary>
        public string questionType { get; set; }

        /// <summary>
        /// 试题类型
        /// </summary>
        public string typeLevelLabelName { get; set; }

        /// <summary>
        /// 客户端编码
        /// </summary>
        public string clientCode { get; set; }

        /// <summary>
        /// Public backing field; Newtonsoft.Json writes it next to status, and assigning it
        /// directly skips the notification.
        /// </summary>
        public string _status;
        /// <summary>
        /// 状态(0:可用，1：停用)
        /// </summary>
        public string status
        {
            get { return _status; }
            set
            {
                _status = value;
                RaisePropertyChanged("status");
            }
        }

        /// <summary>
        /// Replacing the list notifies; element changes are reported by the collection.
        /// </summary>
        private ObservableCollection<TopicResource> _voteResourceList;
        /// <summary>
        /// 投票资源列表
        /// </summary>
        public ObservableCollection<TopicResource> voteResourceList
        {
            get
            {
                return _voteResourceList;
            }
            set
            {
                _voteResourceList = value;
                RaisePropertyChanged("voteResourceList");
            }
        }

        /// <summary>
        /// FileInfo here resolves to the FileInfo class declared in this namespace, not
        /// System.IO.FileInfo, because a type in the enclosing namespace is found before one
        /// brought in by a using directive.
        /// </summary>
        private ObservableCollection<FileInfo> _fileList;
        public ObservableCollection<FileInfo> fileList
        {
            get
            {
                return _fileList;
            }
            set
            {
                _fileList = value;
                RaisePropertyChanged("fileList");
            }
        }


        /// <summary>
        /// Holds whatever count the caller assigns; no text is measured here.
        /// </summary>
        private int _wordCount;
        /// <summary>
        /// 已输入的总字数
        /// </summary>
        public int WordCount
        {
            get
            {
                return _wordCount;
            }
            set
            {
                _wordCount = value;
                RaisePropertyChanged("WordCount");
            }
        }
     
        #endregion

        #region IResourceCache 成员

        /// <summary>
        /// Alias for voteId: the cache key and the vote ID are one field, so writing either changes
        /// both.
        /// </summary>
        public string resourcesId
        {
            get
            {
                return voteId;
            }
            set
            {
                voteId = value;
            }
        }

        /// <summary>
        /// Alias for versionNum, which means the cache compares the vote's own version string.
        /// </summary>
        public string resourceVersion
        {
            get
            {
                return versionNum;
            }
            set
            {
                versionNum = value;
            }
        }

        /// <summary>
        /// Alias for voteCode.
        /// </summary>
        public string resourceCode
        {
            get
            {
                return voteCode;
            }
            set
            {
                voteCode = value;
            }
        }

        /// <summary>
        /// Alias for title; rich text in title is returned unchanged as the resource name.
        /// </summary>
        public string resourcesName
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        /// <summary>
        /// Filled lazily on first read, so the default Vote text is stored in the field from then
        /// on.
        /// </summary>
        private string _contentType;
        /// <summary>
        /// 资源类型
        /// </summary>
        public string contentType
        {
            get
            {
                // Null and "" both count as unset. For example, assigning "" and then reading
                // returns the Vote text again, never the empty string.
                if (string.IsNullOrEmpty(_contentType))
                {
                    _contentType = EnumUtils.EnumToString(ContentTypeEnum.Vote);
                }
                return _contentType;
            }

            set
            {
                _contentType = value;
            }
        }

        /// <summary>
        /// Same lazy default as contentType, using the SubContentTypeEnum.Vote text.
        /// </summary>
        private string _subContentType;
        /// <summary>
        /// 子资源类型
        /// </summary>
        public string subContentType
        {
            get
            {
                if (string.IsNullOrEmpty(_subContentType))
                {
                    _subContentType = EnumUtils.EnumToString(SubContentTypeEnum.Vote);
                }
                return _subContentType;
            }

            set
            {
                _subContentType = value;
            }
        }

        /// <summary>
        /// 文件格式
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// 学段ID
        /// </summary>
        public string sectionId
        {
            // Alias for schoolSection. Both names are public properties, so the JSON carries the
            // same value under each.
            get
            {
                return schoolSection;
            }
            set
            {
                schoolSection = value;
            }
        }

        /// <summary>
        /// 被引用次数
        /// </summary>
        public string referTimes { get; set; }

        /// <summary>
        /// 记录投票是否已经提交 0表示未提交，1表示已经提交
        /// </summary>
        public int submitState { get; set; }

        /// <summary>
        /// 共享范围(0：本校，1:本区，2：全省)
        /// </summary>
        public string shareRange { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public string lastUpdateTime { get; set; }

        /// <summary>
        /// json文件路径
        /// </summary>
        [JsonIgnore]
        public string jsonPath { get; set; }

        /// <summary>
        /// Defaults to true, so a vote can be queried until something clears this flag.
        /// </summary>
        private bool _isCanQuery = true;
        /// <summary>
        /// 判断能否查询
        /// </summary>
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

        /// <summary>
        /// 未同步次数
        /// </summary>
        [JsonIgnore]
        public long UnSyncTimes { get; set; }

        /// <summary>
        /// 保留字段
        /// </summary>
        [JsonIgnore]
        public string Reserve { get; set; }

        /// <summary>
        /// 创建者姓名
        /// </summary>
        public string CreatorName { get; set; }

        /// <summary>
        /// 课时ID
        /// </summary>
        public string courseHourId { get; set; }

        /// <summary>
        /// 课件ID
        /// </summary>
        public string coursewareId { get; set; }

        /// <summary>
        /// 书籍ID
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 目录ID
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 学段ID
        /// </summary>
        public string schoolSection { get; set; }

        /// <summary>
        /// 学科ID
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 年级ID
        /// </summary>
        public string gradeId { get; set; }

        /// <summary>
        /// 学期ID
        /// </summary>
        public string termId { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string className { get; set; }
     
        #endregion

        #region

        /// <summary>
        /// Per the comment, 0 means no limit; MaxChossen and maxVotesChecked below both write to
        /// this value.
        /// </summary>
        private int _maxvotes;
        /// <summary>
        /// 最大可选投票项数(0表示无限制)
        /// </summary>
        public int maxVotes
        {
            get
            {
                return _maxvotes;
            }
            set
            {
                _maxvotes = value;
                RaisePropertyChanged("maxVotes");
            }
        }

        /// <summary>
        /// Text form of maxVotes for input bindings; it is kept apart from _maxvotes and can drift
        /// from it.
        /// </summary>
        private string _maxChoosen;
        public string MaxChossen
        {
            get
            {
                // Only fills from _maxvotes while the text is unset; for example maxVotes 0 with
                // no text gives "0". Once text exists, later direct changes to maxVotes are not
                // reflected here.
                if (string.IsNullOrEmpty(_maxChoosen))
                {
                    _maxChoosen = _maxvotes.ToString();
                }
                return _maxChoosen;
            }
            set
            {
                int maxVoteInt;
                // Text that is not an int, such as "" or "abc", sets maxVotes to int.MaxValue, and
                // "3" sets it to 3. The raw text is stored either way, so "abc" stays displayed
                // while the limit is int.MaxValue.
                if (!int.TryParse(value, out maxVoteInt))
                {
                    this.maxVotes = int.MaxValue;
                }
                else
                {
                    // Goes through the maxVotes property, so its notification fires before
                    // MaxChossen's.
                    this.maxVotes = maxVoteInt;
                }
                _maxChoosen = value;
                RaisePropertyChanged("MaxChossen");
            }
        }

        /// <summary>
        /// 投票次数（投过票的总次数）
        /// </summary>
        public int voteSum { get; set; }

        /// <summary>
        /// Average of the vote as a whole; VoteItem has its own average per entry.
        /// </summary>
        private double _average;
        /// <summary>
        /// 投票选择的词条平均分
        /// </summary>
        public double average
        {
            get
            {
                return _average;
            }
            set
            {
                _average = value;
                RaisePropertyChanged("average");
            }
        }

        /// <summary>
        /// 当前词条的评价总计得分
        /// </summary>
        private double _sum;
        /// <summary>
        /// Double here but int on VoteItem.sum; the two are not linked by any code in this class.
        /// </summary>
        public double sum
        {
            get { return _sum; }
            set { _sum = value; RaisePropertyChanged("sum"); }
        }

        /// <summary>
        /// Assigned from outside; not computed from voteCount or receiveNum.
        /// </summary>
        private double _percent;
        /// <summary>
        /// 投票词条选择的百分比
        /// </summary>
        public double percent
        {
            get
            {
                return _percent;
            }
            set
            {
                _percent = value;
                RaisePropertyChanged("percent");
            }
        }


        /// <summary>
        /// Replacing this list does not raise voteCount, so a bound count refreshes only when
        /// voteCount itself is set.
        /// </summary>
        private ObservableCollection<messageReport> _voteList;
        /// <summary>
        /// 已经投票的总人数列表
        /// </summary>
        public ObservableCollection<messageReport> voteList
        {
            get
            {
                return _voteList;
            }
            set
            {
                _voteList = value;
                RaisePropertyChanged("voteList");
            }
        }

        private int _voteCount;
        /// <summary>
        /// 已经投票的人数
        /// </summary>
        public int voteCount
        {
            // Whenever voteList is non-null its Count wins over any stored value; an assigned
            // voteCount survives only while voteList is null. For example, with 5 reports in
            // voteList, setting voteCount to 8 still reads back 5.
            get
            {
                if (voteList != null)
                {
                    _voteCount = voteList.Count;
                }
                return _voteCount;
            }
            set
            {
                _voteCount = value;
                RaisePropertyChanged("voteCount");
            }
        }

        /// <summary>
        /// Empty string by default; it holds whatever order flag is assigned and is not interpreted
        /// here.
        /// </summary>
        private string _updateOrderState ="";
        /// <summary>
        /// 投票结果是否按选择的人数排序
        /// </summary>
        public string UpdateOrderState
        {
            get
            {
                return _updateOrderState;
            }
            set
            {
                _updateOrderState = value;
                RaisePropertyChanged("UpdateOrderState");
            }
        }

        /// <summary>
        /// 投票截止时间
        /// </summary>
        public string finishTime { get; set; }

        /// <summary>
        /// 定时发布的时间
        /// </summary>
        public string timeReleaseTime { get; set; }

        /// <summary>
        /// Counters from here to failedNum start at 0 and change only by assignment; none is
        /// derived from another.
        /// </summary>
        private int _receiveNum = 0;
        /// <summary>
        /// 已收到投票任务人数
        /// </summary>
        public int receiveNum
        {
            get
            {
                return _receiveNum;
            }
            set
            {
                _receiveNum = value;
                RaisePropertyChanged("receiveNum");
            }
        }

        private int _answerNum = 0;
        /// <summary>
        /// 已回答的投票任务总数
        /// </summary>
        public int answerNum
        {
            get
            {
                return _answerNum;
            }
            set
            {
                _answerNum = value;
                RaisePropertyChanged("answerNum");
            }
        }

        private int _notAnswerNum = 0;
        /// <summary>
        /// 未回答的投票任务总数
        /// </summary>
        public int notAnswerNum
        {
            get
            {
                return _notAnswerNum;
            }
            set
            {
                _notAnswerNum = value;
                RaisePropertyChanged("notAnswerNum");
            }
        }

        /// <summary>
        /// Held as a string, so any formatting such as a percent sign comes from the code that
        /// assigns it.
        /// </summary>
        private string _joinPercent;
        /// <summary>
        /// 当前投票参与百分比
        /// </summary>
        public string joinPercent
        {
            get
            {
                return _joinPercent;
            }
            set
            {
                _joinPercent = value;
                RaisePropertyChanged("joinPercent");
            }
        }

        /// <summary>
        /// List, not ObservableCollection: adding a class to it does not refresh a bound view, only
        /// replacing the list does.
        /// </summary>
        private List<ClassList> _classList;
        /// <summary>
        /// 班级列表
        /// </summary>
        public List<ClassList> classList
        {
            get
            {
                return _classList;
            }
            set
            {
                _classList = value;
                RaisePropertyChanged("classList");
            }
        }

        /// <summary>
        /// Same as classList: only replacing the list notifies.
        /// </summary>
        private List<GroupInfo> _groupList;
        /// <summary>
        /// 分组列表
        /// </summary>
        public List<GroupInfo> groupList
        {
            get
            {
                return _groupList;
            }
            set
            {
                _groupList = value;
                RaisePropertyChanged("groupList");
            }
        }

        private int _failedNum = 0;
        /// <summary>
        /// 投票失败总数
        /// </summary>
        public int failedNum
        {
            get
            {
                return _failedNum;
            }
            set
            {
                _failedNum = value;
                RaisePropertyChanged("failedNum");
            }
        }

        /// <summary>
        /// 记录没有投票记录
        /// </summary>
        private ObservableCollection<messageReport> _notVotetList;
        /// <summary>
        /// Holds reports of those without a vote; it is independent of voteList and notAnswerNum.
        /// </summary>
        public ObservableCollection<messageReport> notVotetList
        {
            get
            {
                return _notVotetList;
            }
            set
            {
                _notVotetList = value;
                RaisePropertyChanged("notVotetList");
            }
        }

        /// <summary>
        /// false: scoreType, 评分型，true: optionType,选择型
        /// </summary>
        public bool VoteTypeDesign
        {
            // True only when voteType equals the OptionType enum text; any other value, including
            // null, reads as score type.
            get
            {
                return voteType == EnumUtils.EnumToString(VoteTypeEnum.OptionType);
            }
            set
            {
                // Maps the bool to the enum text, so voteType only ever receives one of the two
                // enum strings through this path.
                string newVoteType = value ? EnumUtils.EnumToString(VoteTypeEnum.OptionType) : EnumUtils.EnumToString(VoteTypeEnum.ScoreType);
                // The equality guard stops needless notifications and also ends the recursion
                // below, because a child already of the new type does nothing.
                if (voteType != newVoteType)
                {
                    this.voteType = newVoteType;
                    // The three computed properties depend on voteType, so they are announced
                    // here. VoteTypeDesign itself is not raised; VoteTypeDesignScore raises it
                    // when it is the entry point.
                    RaisePropertyChanged("ShowVoteSelectType");
                    RaisePropertyChanged("ShowVoteScoreType");
                    RaisePropertyChanged("VoteTypeDesignScore");
                    // Recursive: each child runs this same setter, so grandchildren are switched
                    // too.
                    if (childVoteList != null && childVoteList.Count > 0)
                    {
                        foreach (VoteModel item in childVoteList)
                        {
                            item.VoteTypeDesign = value;
                        }
                    }
                    if (itemList != null && itemList.Count > 0)
                    {
                        foreach (VoteItem voteItem in itemList)
                        {
                            // Items get the same type text, and each item's voteType setter then
                            // refreshes its own labels.
                            voteItem.voteType = this.voteType;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The inverse of VoteTypeDesign, for a second radio button bound to the score option.
        /// </summary>
        public bool VoteTypeDesignScore
        {
            get
            {
                return !VoteTypeDesign;
            }
            set
            {
                // Acts only when the new value disagrees with the current state. For example, with
                // VoteTypeDesign true, setting this to true switches VoteTypeDesign to false;
                // setting it to false changes nothing.
                if (value == VoteTypeDesign)
                {
                    VoteTypeDesign = !value;
                    RaisePropertyChanged("VoteTypeDesign");
                }
            }
        }

        /// <summary>
        /// Computed on every read from voteType; it changes in the view only when VoteTypeDesign
        /// raises it.
        /// </summary>
        public Visibility ShowVoteSelectType//词条显示
        {
            get
            {
                if (voteType == EnumUtils.EnumToString(VoteTypeEnum.OptionType))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Always the opposite of ShowVoteSelectType, so exactly one of the two sections is
        /// visible.
        /// </summary>
        public Visibility ShowVoteScoreType//评分显示
        {
            get
            {
                if (ShowVoteSelectType == Visibility.Collapsed)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }

        }

        /// <summary>
        /// true : 1 允许多选 false
        /// </summary>
        public bool MultChoice
        {
            // Only the exact text "1" means multiple choice; "0", null or any other text read as
            // false. The setter writes "1" or "0" and raises nothing.
            get { return multiplechoice == "1"; }
            set { multiplechoice = value ? "1" : "0"; }
        }

        /// <summary>
        /// Stored, not derived; the sequenceno setter raises VoteTitle but does not change this
        /// value.
        /// </summary>
        private string _voteTitle;
        public string VoteTitle
        {
            get { return _voteTitle; }
            set { _voteTitle = value; RaisePropertyChanged("VoteTitle"); }
        }

        /// <summary>
        /// Collapsed by default, so the type selector stays hidden until this is set.
        /// </summary>
        private Visibility _canSelectVoteType = Visibility.Collapsed;
        public Visibility CanSelectVoteType
        {
            get { return _canSelectVoteType; }
            set { _canSelectVoteType = value; RaisePropertyChanged("CanSelectVoteType"); }
        }

        private bool _maxVotesChecked;
        public bool maxVotesChecked
        {
            get { return _maxVotesChecked; }
            // Raises maxVotes, not maxVotesChecked, so views bound to the limit re-read it when
            // the box is ticked.
            set
            {
                _maxVotesChecked = value;
                RaisePropertyChanged("maxVotes");
                // Ticking the box with no limit yet sets MaxChossen to "2", which parses to
                // maxVotes 2. Unticking leaves the current limit untouched.
                if (value && maxVotes == 0)
                {
                    this.MaxChossen = "2";
                }
            }
        }

        /// <summary>
        /// Collapsed by default, so the progress indicator is hidden until a load sets it visible.
        /// </summary>
        private Visibility _loadingVisibility=Visibility.Collapsed;//进度条显示，隐藏
        public Visibility LoadingVisibility
        {
            get { return _loadingVisibility; }
            set { _loadingVisibility = value; RaisePropertyChanged("LoadingVisibility"); }
        }

        private ObservableCollection<PrepareLesson.Resource> _resourceList = new ObservableCollection<PrepareLesson.Resource>();

        /// <summary>
        /// Same name as PublishVoteInfo.shareResult, but nothing here copies between them.
        /// </summary>
        private string _shareResult;
        public string shareResult
        {
            get { return _shareResult; }
            set { _shareResult = value; RaisePropertyChanged("shareResult"); }
        }

        private string _shareItemStatistic;
        public string shareItemStatistic
        {
            get { return _shareItemStatistic; }
            set { _shareItemStatistic = value; RaisePropertyChanged("shareItemStatistic"); }
        }
        #endregion
    }

    /// <summary>
    /// One entry of a vote, used both as a choice option and as a score level depending on
    /// voteType.
    /// </summary>
    public class VoteItem : ModelBase
    {
        private int _sequenceNo;
        public int sequenceNo
        {
            get { return _sequenceNo; }
            // Also raises SequenceTitle, so views bound to the stored prefix re-read it when the
            // order changes.
            set { _sequenceNo = value; RaisePropertyChanged("sequenceNo"); RaisePropertyChanged("SequenceTitle"); }
        }

        /// <summary>
        /// Stored text only; the setter raises nothing, and SequenceTitleForVisible below builds
        /// its label from sequenceNo and score instead.
        /// </summary>
        private string _sequenceTitle;
        /// <summary>
        /// 前缀内容 当投票类型为选择型时为 选项一 选项二 选项三... 当投票类型为评分型是，是 10分 0分 5分...
        /// </summary>
        public string SequenceTitle
        {
            get
            {
                return _sequenceTitle;
            }
            set
            {
                _sequenceTitle = value;
            }
        }


        public string voteitemId { get; set; }
        /// <summary>
        /// Built on every read. With voteType "1" and sequenceNo 3 it gives "选项3："; with any other
        /// type and score 10 it gives "10分:".
        /// </summary>
        public string SequenceTitleForVisible
        {
            get
            {
                if (voteType == "1")//选择型
                {
                    return "选项" + sequenceNo + "：";
                }
                else //评分型
                {
                    return score + "分:";
                }
            }
        }

        private string _content;
        /// <summary>
        /// Marked with RichText like VoteModel.title; the setter notifies.
        /// </summary>
        [RichText]
        public string content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
                RaisePropertyChanged("content");
            }
        }

        private int _score;
        /// <summary>
        /// 当投票类型为评分型的投票项的分数值，比如0-10
        /// </summary>
        public int score
        {
            get
            {
                return _score;
            }
            set
            {
                _score = value;
            }
        }

        private double _average;
        /// <summary>
        /// 投票选择的词条平均分
        /// </summary>
        public double average
        {
            get
            {
                return _average;
            }
            set
            {
                _average = value;
                RaisePropertyChanged("average");
            }
        }

        /// <summary>
        /// 当前词条的评价总计得分
        /// </summary>
        public int sum { get; set; }

        private double _percent;
        /// <summary>
        /// 投票词条选择的百分比
        /// </summary>
        public double percent
        {
            get
            {
                return _percent;
            }
            set
            {
                _percent = value;
                RaisePropertyChanged("percent");
            }
        }

        /// <summary>
        /// Reports of the students who picked this entry; voteCount falls back to its Count.
        /// </summary>
        private ObservableCollection<messageReport> _voteList;
        /// <summary>
        /// 学生选择统计列表
        /// </summary>
        public ObservableCollection<messageReport> voteList
        {
            get
            {
                return _voteList;
            }
            set
            {
                _voteList = value;
                RaisePropertyChanged("voteList");
            }
        }

        /// <summary>
        /// ObservableCollection here, while VoteModel.groupList is a List of the same GroupInfo
        /// type.
        /// </summary>
        private ObservableCollection<GroupInfo> _groupList;
        /// <summary>
        /// 分组情况
        /// </summary>
        public ObservableCollection<GroupInfo> groupList
        {
            get { return _groupList; }
            set { _groupList = value; RaisePropertyChanged("groupList"); }
        }

        private int _voteCount;
        /// <summary>
        /// 投票选择的人数
        /// </summary>
        public int voteCount
        {
            // Unlike VoteModel.voteCount, this fills from voteList only while the stored count is
            // 0. For example, a voteList of 4 gives 4; if voteList later holds 6, it still reads 4
            // until 0 is assigned.
            get
            {
                if (_voteCount == 0 && voteList != null)
                {
                    _voteCount = voteList.Count;
                }
                return _voteCount;
            }
            set
            {
                _voteCount = value;
                RaisePropertyChanged("voteCount");
            }
        }

        /// <summary>
        /// Held as a string; not computed from voteCount and receiveNum.
        /// </summary>
        private string _joinPercent;
        /// <summary>
        /// 投票选择的人数占参与总人数的百分比
        /// </summary>
        public string joinPercent
        {
            get
            {
                return _joinPercent;
            }
            set
            {
                _joinPercent = value;
                RaisePropertyChanged("joinPercent");
            }
        }

        private int _receiveNum;
        /// <summary>
        /// 已收到投票任务人数
        /// </summary>
        public int receiveNum
        {
            get
            {
                return _receiveNum;
            }
            set
            {
                _receiveNum = value;
                RaisePropertyChanged("receiveNum");
            }
        }

        /// <summary>
        /// Resolves to this namespace's FileInfo record, as on VoteModel.fileList.
        /// </summary>
        private ObservableCollection<FileInfo> _fileList;
        public ObservableCollection<FileInfo> fileList
        {
            get
            {
                return _fileList;
            }
            set
            {
                _fileList = value;
                RaisePropertyChanged("fileList");
            }
        }

        /// <summary>
        /// Starts as "1", the choice type, so SequenceTitleForVisible gives the 选项 form until the
        /// type changes.
        /// </summary>
        private string _voteType = "1";
        /// <summary>
        ///  词条类型 1 选择型 2 评分型
        /// </summary>
        public string voteType
        {
            get
            {
                return _voteType;
            }
            set
            {
                // SequenceTitle and SequenceTitleForVisible are raised, so bindings to the
                // computed label are refreshed by a type change.
                _voteType = value;
                RaisePropertyChanged("SequenceTitle");
                // Raised on every assignment, even when the value is unchanged, because
                // voteTypeDisplay is derived from voteType.
                RaisePropertyChanged("voteTypeDisplay");
                RaisePropertyChanged("SequenceTitleForVisible");
                RaisePropertyChanged("voteType");
            }
        }

        //词条的评分选择型显示
        public Visibility voteTypeDisplay
        {
            get
            {
                // Visible only for the exact text "2"; "1", null or any other value collapse the
                // score column.
                if (voteType == "2")
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Constant; the VoteModel sequenceno setter raises this name, but the value here never
        /// changes.
        /// </summary>
        public Visibility UpDisplay
        {
            get
            {
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Constant, like UpDisplay.
        /// </summary>
        public Visibility DownDisplay
        {
            get
            {
                return Visibility.Visible;
            }
        }
    }

    /// <summary>
    /// Attachment metadata for votes and items. Every field, sizes and times included, is a string
    /// taken as-is from JSON.
    /// </summary>
    public class FileInfo
    {
        public string fileFormat { get; set; }
        public string fileId { get; set; }
        public string fileMd5 { get; set; }
        public string fileName { get; set; }
        public string fileSize { get; set; }
        public string format { get; set; }
        public string type { get; set; }
        public string fileUrl { get; set; }
        public string isStreamFile { get; set; }
        public string lastModifyTime { get; set; }
        public string localPath { get; set; }
        public string objectId { get; set; }
        public string orderNo { get; set; }
    }

    /// <summary>
    /// One class's task for this vote. Status and flag fields stay as strings of codes and are not
    /// parsed here.
    /// </summary>
    public class ClassList
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string className { get; set; }

        /// <summary>
        /// 任务状态(0:草稿，1：执行中，2:结束，3:取消，4:超时)
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 发布时间
        /// </summary>
        public string publishTime { get; set; }

        /// <summary>
        /// 截止时间
        /// </summary>
        public string finishTime { get; set; }

        /// <summary>
        /// 是否定时发布(0:否，1:是)
        /// </summary>
        public string isTimeRelease { get; set; }

        /// <summary>
        /// 是否限时(0:否，1:是)
        /// </summary>
        public string isTimeLimit { get; set; }

        /// <summary>
        /// 定时发布时间
        /// </summary>
        public string timeReleaseTime { get; set; }

        /// <summary>
        /// 是否分组(0:不分组  1:分组)
        /// </summary>
        public string isGroup { get; set; }

        /// <summary>
        /// 学生列表
        /// </summary>
        public List<GroupInfo> groupList { get; set; }
    }

    //分组
    public class GroupInfo : ModelBase
    {
        /// <summary>
        /// UI selection state only, not a server field. The setter notifies, so checkboxes bound to
        /// it stay in step.
        /// </summary>
        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// 组ID
        /// </summary>
        public string groupId { get; set; }
        /// <summary>
        /// 组名
        /// </summary>
        public string groupName { get; set; }

        /// <summary>
        /// 是否发布任务(0:禁止  1:允许)
        /// </summary>
        public string isPublish { get; set; }

        /// <summary>
        /// 学生列表
        /// </summary>
        public List<StudentInfo> studentList { get; set; }
    }

    //学生
    public class StudentInfo
    {
        /// <summary>
        /// 学生Id
        /// </summary>
        public string studentId { get; set; }

        /// <summary>
        /// 学生名称
        /// </summary>
        public string studentName { get; set; }

        /// <summary>
        /// 是否发布任务(0:禁止  1:允许)
        /// </summary>
        public string isPublish { get; set; }
    }
}

namespace RalmeNix.JsonModel.Vote.VoteRecord
{
    /// <summary>
    /// Request and response carry the same ProtalName, which pairs them for one endpoint.
    /// </summary>
    [Portal(ProtalName = "getNonVotingStudent")]
    public class getNonVotingStudentReq : IReqBase
    {
        /// <summary>
        /// The three IDs select the class, the publication and the vote whose non-voters are
        /// requested.
        /// </summary>
        public string classId { get; set; }
        public string publishId { get; set; }
        public string voteId { get; set; }
    }

    [Portal(ProtalName = "getNonVotingStudent")]
    public class getNonVotingStudentResp : IRespBase
    {
        /// <summary>
        /// The vote and its publication arrive as separate objects; PublishVoteInfo holds the
        /// class-specific publishing state.
        /// </summary>
        public VoteModel voteInfo { get; set; }
        public PublishVoteInfo publishVoteInfo { get; set; }
        /// <summary>
        /// Outcome of the call; the other members are read together with it.
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}

namespace RalmeNix.JsonModel.Vote.VoteRecord
{
    /// <summary>
    /// Same name on both classes, with IsFilterJsonLog also set on each.
    /// </summary>
    [Portal(ProtalName = "getStudentVote", IsFilterJsonLog = true)]
    public class GetStudentVoteReq : IReqBase
    {
        //上课终端编号
        public string classId { get; set; }
        //成绩发布唯一索引
        public string publishId { get; set; }
        /// <summary>
        /// Together with classId and publishId, selects one published vote in one class.
        /// </summary>
        public string voteId { get; set; }
    }

    /// <summary>
    /// Returns the vote, its publication and three separate messageReport lists, which are not
    /// merged here.
    /// </summary>
    [Portal(ProtalName = "getStudentVote", IsFilterJsonLog = true)]
    public class GetStudentVoteRsp : IRespBase
    {
        //投票信息
        public VoteModel voteInfo { get; set; }
        //投票发布信息
        public PublishVoteInfo publishVoteInfo { get; set; }
        //已回答学生列表
        public List<messageReport> receiveList { get; set; }
        //未回答学生列表
        public List<messageReport> receiveFailedList { get; set; }
        //投票统计信息
        public List<messageReport> messageReport { get; set; }
        /// <summary>
        /// Outcome of the call.
        /// </summary>
        public ServerResult serverResult { get; set; }
        /// <summary>
        /// Type from the TaskRecord namespace, reused here by its nested name.
        /// </summary>
        public TaskRecord.GetRecordOfTeachingActivity.OutdatedCourseRecord outdatedCourseRecord { get; set; }
        /// <summary>
        /// Untyped slot, skipped by no attribute, so whatever object is placed here is serialised
        /// with the response.
        /// </summary>
        public object Context { get;set;}

    }

    /// <summary>
    /// Publication state of one vote in one class, returned next to the VoteModel in both responses
    /// above.
    /// </summary>
    public class PublishVoteInfo
    {
        /// <summary>
        /// 参与共享并展示选项统计的学生ID(格式为',studentId1,studentId2,....')
        /// </summary>
        public string shareItemStatistic { get; set; }

        /// <summary>
        /// 参与投票共享的学生ID(格式为',studentId1,studentId2,....')
        /// </summary>
        public string shareResult { get; set; }

        /// <summary>
        /// 是否分组(0:不分组  1:分组)
        /// </summary>
        public string isGroup { get; set; }

        /// <summary>
        /// 投票发布Id
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// 投票任务状态(0:草稿  1:执行中  2:结束  3:取消 4:超出班级限定时间)
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 投票任务创建时间
        /// </summary>
        public string createtime { get; set; }

        /// <summary>
        /// 投票任务截止时间
        /// </summary>
        public string finishTime { get; set; }

        /// <summary>
        /// 定时发布时间
        /// </summary>
        public string timeReleaseTime { get; set; }

        /// <summary>
        /// 专属班级Id
        /// </summary>
        public string classId { get; set; }
        
        /// <summary>
        /// 发布的投票Id
        /// </summary>
        public string voteId { get; set; }
    }
}

namespace RalmeNix.JsonModel.Vote.VoteRecord
{
    #region 00179_教师端学生投票结果共享
    /// <summary>
    /// RalmeNix.JsonModel.Vote.VoteRecord.shareVoteResultReq
    /// </summary>
    [Portal(ProtalName = "shareVoteResult")]
    public class shareVoteResultReq : IReqBase
    {
        //课堂班级ID
        public string classId { get; set; }
        
        //投票任务发布唯一标识
        public string publishId { get; set; }
        
        //(0表示我自己,1-所有)
        public string isShare { get; set; }

        //共享选项统计 0不开启 1开启
        public string shareItemStatistic { get; set; }
    }

    /// <summary>
    /// RalmeNix.JsonModel.Vote.VoteRecord.shareVoteResultResp
    /// </summary>
    [Portal(ProtalName = "shareVoteResult")]
    public class shareVoteResultResp : IRespBase
    {
        /// <summary>
        /// The only member; this call returns no data beyond its outcome.
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
    #endregion
}
