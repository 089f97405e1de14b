/*
 * Models a topic and its parts for the client. TopicInfo holds the topic fields, an
 * ObservableCollection of Task steps and a PublishClass list. It exposes the IResourceCache and
 * IResourceKey members as aliases over topicId, versionNum, topicCode and title. Each Task carries
 * TopicResource items, which carry FileList entries. Classes and groups use taskClass, groupInfo
 * and studentInfo, and messageReport rows fill receiveFailedList. Bound properties raise change
 * notifications from their setters, and JsonIgnore keeps client-only state such as sync counters,
 * selection flags and the computed sequence out of JSON.
 */
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Topic
{
    using global::System.Collections.ObjectModel;
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;
    using RalmeNix.JsonModel.PublicBaseClass;
    using RalmeNix.JsonModel.PublicInterface;
    using RalmeNix.LaunchMVVM.Model;
    using MelroRex.LaunchUtils;
    using Newtonsoft.Json;

    /// <summary>
    /// 课题信息
    /// </summary>
    public class TopicInfo : ModelBase, IResourceCache, IResourceKey
    {
        #region IResourceCache 成员

        /// <summary>
        /// Alias for topicId, so the cache interface and the topic id always hold one value. Unlike
        /// the three aliases below, it has no JsonIgnore.
        /// </summary>
        public string resourcesId
        {
            get
            {
                return this.topicId;
            }

            set
            {
                this.topicId = value;
            }
        }

        /// <summary>
        /// 资源版本
        /// </summary>
       [JsonIgnore]
        public string resourceVersion
        {
            // Reads versionNum directly. The JsonIgnore above leaves versionNum as the only
            // serialized copy of the version.
            get
            {
                return this.versionNum;
            }

            set
            {
                this.versionNum = value;
            }
        }

        #endregion

        #region IResourceKey 成员

        /// <summary>
        /// 资源编码
        /// </summary>
        [JsonIgnore]
        public string resourceCode
        {
            // Alias for topicCode, hidden from JSON.
            get
            {
                return this.topicCode;
            }

            set
            {
                this.topicCode = value;
            }
        }

        /// <summary>
        /// 资源名称
        /// </summary>
        [JsonIgnore]
        public string resourcesName
        {
            // Alias for title, so setting resourcesName renames the topic.
            get
            {
                return this.title;
            }

            set
            {
                this.title = value;
            }
        }

        #endregion

        /// <summary>
        /// Backing fields for the two type properties; a null or empty value means the default has
        /// not been filled in yet.
        /// </summary>
        private string _contentType;
        private string _subContentType;

        /// <summary>
        /// 资源型内容类型
        /// </summary>
        public string contentType
        {
            get
            {
                // A null or empty value is replaced on first read by the TopicGroup content type
                // string, which is then stored. Assigning "" or null later just brings the default
                // back at the next read.
                if (string.IsNullOrEmpty(_contentType))
                {
                    _contentType = EnumUtils.EnumToString(ContentTypeEnum.TopicGroup);
                }
                return _contentType;
            }

            set
            {
                _contentType = value;
            }
        }

        /// <summary>
        /// 资源型内容子类型
        /// </summary>
        public string subContentType
        {
            get
            {
                // Same lazy default for the subtype, using SubContentTypeEnum.TopicGroup.
                if (string.IsNullOrEmpty(_subContentType))
                {
                    _subContentType = EnumUtils.EnumToString(SubContentTypeEnum.TopicGroup);
                }
                return _subContentType;
            }

            set
            {
                _subContentType = value;
            }
        }

        /// <summary>
        /// 格式
        /// </summary>
        public string format { set; get; }
        public string title { set; get; }
        public string description { set; get; }
        public string subjectId { set; get; }

        /// <summary>
        /// 作者
        /// </summary>
        public string creatorId { set; get; }
        public string bookId { set; get; }
        public string catalogId { set; get; }
        public string sectionId { set; get; }
        public string gradeId { get; set; }
        public string termId { set; get; }

        /// <summary>
        /// 分享范围(私有、校本、区域、省设)
        /// </summary>
        public string shareRange { set; get; }

        /// <summary>
        /// 最后修改用户
        /// </summary>
        public string lastModifier { get; set; }
        public string questionType { set; get; }
        public string typeLevelLabelName { set; get; }
        public string clientCode { set; get; }
        public string lastUpdateTime { set; get; }
        public string referTimes { get; set; }

        /// <summary>
        /// 未同步的个数
        /// </summary>
        [JsonIgnore]
        public long UnSyncTimes { set; get; }

        /// <summary>
        /// 同步状态
        /// </summary>
        [JsonIgnore]
        public string Reserve
        {
            get;
            set;
        }

        /// <summary>
        ///课题Id
        /// </summary>
        public string topicId { set; get; }

        /// <summary>
        ///课题编码
        /// </summary>
        public string topicCode { set; get; }

        /// <summary>
        /// 版本号
        /// </summary>
        public string versionNum {set; get;}

        /// <summary>
        /// 创建者名称
        /// </summary>
        public string creatorName { set; get; }

        /// <summary>
        ///发布状态
        /// </summary>
        public string publishStatus { set; get; }

        /// <summary>
        /// 作者名称
        /// </summary>
        public string CreatorName {
            // Second public name for creatorName with no JsonIgnore; both names read and write the
            // same backing value.
            set
            {
                this.creatorName = value;
            }
            get
            {
                return this.creatorName;
            }
        }
        /// <summary>
        /// 发布id
        /// </summary>
        public string publishId { get; set; }
        public string subjectName { set; get; }
        /// <summary>
        /// 课题来源
        /// </summary>
        public string source { set; get; }
        public string screenshot { set; get; }
        public string finishTime { set; get; }
        public string timeReleaseTime { set; get; }

        /// <summary>
        /// 信件阅读状态
        /// </summary>
        public List<messageReport> receiveFailedList { set; get; }

        /// <summary>
        /// JSON存放的资源路径
        /// </summary>
        [JsonIgnore]
        public string jsonPath
        {
            set;
            get;
        }

        /// <summary>
        /// 可被查询
        /// </summary>
        public bool isCanQuery {
            // Always returns true; the empty setter discards any assigned or deserialized value.
            get 
            {
                return true;
            }
            set { }
        }
       
        /// <summary>
        /// No initializer, so taskList is null until assigned, unlike Task._topicResourceList,
        /// which starts empty.
        /// </summary>
        private ObservableCollection<Task> _taskList;
        /// <summary>
        /// 环节列表
        /// </summary>
        public ObservableCollection<Task> taskList {
            // Replacing the whole collection raises "taskList"; edits to individual items notify
            // through ObservableCollection instead.
            set {
                _taskList = value;
                this.RaisePropertyChanged("taskList");
            }
            get
            {
                return _taskList;
            }
        }

        /// <summary>
        /// 备课班级列表
        /// </summary>
        public ObservableCollection<PublishClass> prepareLessonClassList { set; get; }

        /// <summary>
        /// 课题状态 1可用 0暂停 -1删除
        /// </summary>
        public string status { set; get; }

        /// <summary>
        /// Held as an int, unlike the string status flags around it.
        /// </summary>
        public int submitState { get; set; }

        /// <summary>
        /// Public field behind IsAllowEval. Code that writes it directly skips both the null-to-"0"
        /// mapping and the notification.
        /// </summary>
        public string isallowEval;
        /// <summary>
        /// 课题方案允许互评
        /// </summary>
        [JsonIgnore]
        public string IsAllowEval
        {
            get
            {
                return this.isallowEval;
            }

            set
            {
                // A null assignment is stored as "0": setting null gives "0", and setting "1"
                // keeps "1". The getter returns null only if the field was never set or was
                // written directly.
                if (value == null)
                {
                    this.isallowEval = "0";
                }
                else
                {
                    this.isallowEval = value;
                }

                this.RaisePropertyChanged("IsAllowEval");
            }
        }


        /// <summary>
        /// Public field behind IsAllowGroup. Unlike IsAllowEval, a null value is stored as is.
        /// </summary>
        public string isAllowGroup;
        public string IsAllowGroup
        {
            get { return isAllowGroup; }
            set { isAllowGroup = value; this.RaisePropertyChanged("IsAllowGroup"); }
        }

        /// <summary>
        /// Private backing for IsAllowGroupEval, with no null mapping.
        /// </summary>
        private string isAllowGroupEval;
        public string IsAllowGroupEval
        {
            get { return isAllowGroupEval; }
            set { isAllowGroupEval = value; this.RaisePropertyChanged("IsAllowGroupEval"); }
        }
    }

    /// <summary>
    /// Extends ClassInfoBase with the groups for one task, held as groupInfo records.
    /// </summary>
    public class taskClass : ClassInfoBase
    {
        public List<groupInfo> taskGroupList { get; set; }
    }
    /// <summary>
    /// Adds orderno and status strings to StudentInfoBase. In StuPubEnum, Published carries the
    /// description "1" and UnPublish "0".
    /// </summary>
    [Serializable]
    public class studentInfo : StudentInfoBase
    {
        public string orderno { set; get; }
        public string status { set; get; }

        /// <summary>
        /// 学生发布状态枚举
        /// </summary>
        public enum StuPubEnum
        {
            [EnumDescription("1")]
            Published,
            [EnumDescription("0")]
            UnPublish,
        }
    }

    /// <summary>
    /// Adds number, name, publish flag, member list and defaultGroup to GroupInfoBase.
    /// SuggestInfo.toGroupList and taskClass.taskGroupList both use this type.
    /// </summary>
    [Serializable]
    public class groupInfo : GroupInfoBase
    {
        public string groupNo { set; get; }
        public string groupName { set; get; }
        public string isPublish { set; get; }
        ///学生层
        public List<studentInfo> student4GroupList { set; get; }

        public string defaultGroup { set; get; }
    }

    /// <summary>
    /// Per-class publish settings, all held as strings. The nested enums give the "1" and "0"
    /// descriptions for the eval, publish and time-limit flags.
    /// </summary>
    public class PublishClass
    {
        public string ClassId { set; get; }

        public string className { set; get; }

        public string isAllowEval { set; get; }

        public string isTimeRelease { set; get; }

        public string timeReleaseTime { set; get; }

        public string publishTime { set; get; }

        public string isTimeLimit { set; get; }

        public string finishTime { set; get; }

        public string status { set; get; }

        public string isAllowGroup { set; get; }

        public string isGroup { set; get; }

        /// <summary>
        /// 允许互评枚举
        /// </summary>
        public enum AllowEvalEnum
        {
            [EnumDescription("1")]
            AllowEval,
            [EnumDescription("0")]
            NotAllowEval,
        }

        /// <summary>
        /// 发布状态枚举
        /// </summary>
        public enum PublishStatusEnum 
        {
            [EnumDescription("1")]
            Published,
            [EnumDescription("0")]
            UnPublish,
        }

        /// <summary>
        /// 限时状态枚举
        /// </summary>
        public enum TimeLimitStatusEnum 
        {
            [EnumDescription("1")]
            isTimeLimit,
            [EnumDescription("0")]
            NotTimeLimit,
        }
    }


    /// <summary>
    /// One step of a topic. Its base class supplies the sequence member that both Sequence and
    /// orderNo read.
    /// </summary>
    public class Task : TaskBase, IItem
    {
        public Task()
        {
        }

        /// <summary>
        /// Starts as an empty collection, so topicResourceList is never null unless a caller
        /// assigns null.
        /// </summary>
        private ObservableCollection<TopicResource> _topicResourceList = new ObservableCollection<TopicResource>();
        /// <summary>
        /// 环节标题
        /// </summary>
        public string taskTitle { get; set; }

        private string _content;

        /// <summary>
        /// 环节内容
        /// </summary>
        [RichText]
        public string content
        {
            // The setter raises "content". RichText marks this property, and modifyTopicReq's
            // Portal attribute sets IsContainRichText.
            set
            {
                this._content = value;
                this.RaisePropertyChanged("content");
            }
            get
            {
                return this._content;
            }
        }

        /// <summary>
        /// 课题资源列表
        /// </summary>
        public ObservableCollection<TopicResource> topicResourceList {
            set
            {
                this._topicResourceList = value;
                this.RaisePropertyChanged("topicResourceList");
            }
            get
            {
                return this._topicResourceList;
            }
        }

        /// <summary>
        /// 课题班级列表
        /// </summary>
        public List<taskClass> topicClassList { set; get; }

        /// <summary>
        /// 在客户端IsChecked表示是否选中 在选择环节资源时会用到
        /// </summary>
        [JsonIgnore]
        public bool IsChecked
        {
            set;
            get;
        }

        /// <summary>
        /// 序号 --初始为空
        /// </summary>
        [JsonIgnore]
        public string Sequence
        {
            // Recomputed on every read as the stored sequence plus one: "0" gives "1" and "4"
            // gives "5". Null or non-numeric text fails TryParse, leaves i at 0, and so also gives
            // "1".
            get
            {
                int i = 0;
                int.TryParse(this.sequence,out i);
                i++;
                return i.ToString();
            }
        }

        /// <summary>
        /// 序号 在修改的排序处要用到
        /// </summary>
        [JsonIgnore]
        public string orderNo
        {
            // Reads and writes sequence with no offset, so after orderNo is set to "2", Sequence
            // returns "3".
            get
            {
                return this.sequence;
            }

            set
            {
                this.sequence = value;
            }
        }


        /// <summary>
        /// Starts at 0, and each set raises "WordCount".
        /// </summary>
        private int _wordCount = 0;

        /// <summary>
        /// 字数
        /// </summary>
        public int WordCount {
            set {
                this._wordCount = value;
                this.RaisePropertyChanged("WordCount");
            }
            get {
                return this._wordCount;
            }
        }
    }

    /// <summary>
    /// 资源
    /// </summary>
    [Serializable]
    public class TopicResource : ModelBase, IItem
    {
        public String encryptStatus { set; get; }

        public String contentKey { set; get; }
        /// <summary>
        /// 资源型内容子类型
        /// </summary>
        public string subContentType { get; set; }

        /// <summary>
        /// 资源编码
        /// </summary>
        public string contentNo { get; set; }

        /// <summary>
        /// No initializer, so the list is null until it is set or deserialized.
        /// </summary>
        public List<FileList> fileList { get; set; }

        private string _contentName;

        /// <summary>
        /// contentName is the only TopicResource property that notifies on change; the others are
        /// plain.
        /// </summary>
        public string contentName
        {
            set
            {
                this._contentName = value;
                this.RaisePropertyChanged("contentName");
            }
            get
            {
                return this._contentName;
            }
        }

        public string contentId { set; get; }

        public string contentType { set; get; }

        public string orderNo { set; get; }

        /// <summary>
        /// 在客户端IsChecked表示是否选中 在选择环节资源时会用到
        /// </summary>
        [JsonIgnore]
        public bool IsChecked
        {
            set;
            get;
        }

    }

    /// <summary>
    /// 文件列表
    /// </summary>
    [Serializable]
    public class FileList
    {
        /// <summary>
        /// 真实的文件类型
        /// </summary>
        public const string RealFileType = "1";

        public string fileId { set; get; }

        public string fileMd5 { set; get; }

        public string fileName { set; get; }

        public string localPath { set; get; }

        public string fileUrl { set; get; }

        public string fileFormat { set; get; }

        public string lastModifyTime { set; get; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public string fileSize { get; set; }

        public string objectId { set; get; }

        /// <summary>
        /// size is an int while fileSize is a string. They are separate properties, and nothing
        /// here keeps them in step.
        /// </summary>
        public int size { set; get; }

        public string format { set; get; }

        /// <summary>
        /// 文件类型
        /// </summary>
        public string type { set; get; }

        public string isStreamFile { set; get; }

        public string streamPath { set; get; }
    }

    /// <summary>
    /// Element type of TopicInfo.receiveFailedList. Its orderNo is an int, unlike the string
    /// orderNo of TopicResource.
    /// </summary>
    public class messageReport
    {
        public string classId { set; get; }

        public string groupId { set; get; }

        public string groupName { set; get; }

        public string isParticipate { set; get; }

        public string lastUpdateTime { set; get; }

       

        public string messageId { set; get; }

        public string status { set; get; }

        public string studentId { set; get; }

        public string studentName { set; get; }

        public string type { set; get; }

        public int orderNo { set; get; }
    }
}
