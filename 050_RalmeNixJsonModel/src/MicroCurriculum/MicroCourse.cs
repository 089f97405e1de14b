/*
 * Models a micro course with its ordered tasks and also exposes it as a cacheable resource. Edit
 * tracking works at two levels: adding or removing tasks sets EditFlag once IsLoaded is true, and
 * IsEdit also asks each task for its own result. Most members in the resource region are aliases
 * over the course's own fields, so reading or writing either name uses the same storage.
 */
using System;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using Enum = RalmeNix.JsonModel.Public.Enum;

namespace RalmeNix.JsonModel.MicroCurriculum
{
    /// <summary>
    /// The members in the resource region below carry the IResourceCache and IResourceKey
    /// properties.
    /// </summary>
    public class MicroCourse : MicroCurriculumBase, IResourceCache, IResourceKey
    {
        /// <summary>
        /// Created eagerly so that the constructor can subscribe to its CollectionChanged event
        /// before any task is added.
        /// </summary>
        ObservableCollection<Task> _taskList = new ObservableCollection<Task>();

        String _title;
        /// <summary>
        /// 标题
        /// </summary>
        public String title
        {
            get { return _title; }
            set
            {
                _title = value;
                // Raised under the name title even when the value arrives through resourcesName,
                // which delegates here.
                RaisePropertyChanged("title");
            }
        }

        /// <summary>
        /// 课时Id
        /// </summary>
        public String courseHourId { get; set; }
        /// <summary>
        /// 书本Id
        /// </summary>
        public String bookId { get; set; }
        /// <summary>
        /// 目录ID
        /// </summary>
        public String catalogId { get; set; }

        /// <summary>
        /// 学段
        /// </summary>
        public String schoolSection { get; set; }
        /// <summary>
        /// 科目ID
        /// </summary>
        public String subjectId { get; set; }

        /// <summary>
        /// 年级ID
        /// </summary>
        public String gradeId { get; set; }

        /// <summary>
        /// 学期ID
        /// </summary>
        public String termId { get; set; }

        /// <summary>
        /// 微课题任务
        /// </summary>
        public ObservableCollection<Task> taskList
        {
            get { return _taskList; }
            set
            {
                _taskList = value;
                RaisePropertyChanged("taskList");
            }
        }
        /// <summary>
        /// 创建用户Id
        /// </summary>
        public String createUserId { set; get; }

        /// <summary>
        /// 微课版本信息
        /// </summary>
        public String versionNum { set; get; }

        /// <summary>
        /// 微课Id
        /// </summary>
        public String microCourseCode { set; get; }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public String createUserName { set; get; }

        /// <summary>
        /// Returns true when the course itself is flagged or when any task reports an edit,
        /// stopping at the first edited task. Example: EditFlag false and tasks [unchanged, edited]
        /// gives true after two checks. A null or empty task list gives false.
        /// </summary>
        public override bool IsEdit()
        {
            if (base.EditFlag) return true;
            if (taskList != null && taskList.Count > 0)
            {
                foreach (var task in taskList)
                {
                    if (task.IsEdit())
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public MicroCourse()
        {
            // Hooks the initial task collection so that structural changes (add, remove, replace,
            // move, reset) can mark the course as edited.
            this.taskList.CollectionChanged += new global::System.Collections.Specialized.NotifyCollectionChangedEventHandler(taskList_CollectionChanged);
        }

        void taskList_CollectionChanged(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Collection changes made while IsLoaded is false leave EditFlag untouched.
            if (this.IsLoaded)
            {
                this.EditFlag = true;
            }
        }

        #region 资源接口实现

        String _contentType;
        public String contentType
        {
            get
            {
                // A null or empty value is replaced on read by the string EnumUtils produces for
                // ContentTypeEnum.Other, and that replacement is stored. An assigned empty string
                // therefore does not persist past the next read.
                if (String.IsNullOrEmpty(_contentType))
                {
                    _contentType = EnumUtils.EnumToString(Public.Enum.ContentTypeEnum.Other);
                }
                return _contentType;
            }
            set { _contentType = value; }
        }
        String _subContentType;
        public String subContentType
        {
            get
            {
                // Uses the same lazy default as contentType, here with
                // SubContentTypeEnum.MicroCourse.
                if (String.IsNullOrEmpty(_subContentType))
                {
                    _subContentType = EnumUtils.EnumToString(Public.Enum.SubContentTypeEnum.MicroCourse);
                }
                return _subContentType;
            }
            set { _subContentType = value; }
        }


        /// <summary>
        /// Alias of microCourseId. None of these aliases carries JsonIgnore, so serialized JSON
        /// contains both the alias and the original name with the same value. When reading JSON,
        /// whichever of the two appears later wins.
        /// </summary>
        public String resourcesId
        {
            get { return microCourseId; }
            set { this.microCourseId = value; }
        }
        public String resourceVersion
        {
            get { return versionNum; }
            set { this.versionNum = value; }
        }

        /// <summary>
        /// Alias of microCourseCode, so the resource code and the course code are one value;
        /// resourceVersion likewise aliases versionNum.
        /// </summary>
        public String resourceCode
        {
            get { return microCourseCode; }
            set { this.microCourseCode = value; }
        }

        public String resourcesName
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public String format { get; set; }

        /// <summary>
        /// Maps the resource section onto schoolSection.
        /// </summary>
        public String sectionId
        {
            get { return this.schoolSection; }
            set { this.schoolSection = value; }
        }
        /// <summary>
        /// Backed by the public _shareRange field further down, which can also be written directly.
        /// </summary>
        public String shareRange
        {
            set { this._shareRange = value; }
            get { return _shareRange; }
        }
        /// <summary>
        /// Alias of createUserId.
        /// </summary>
        public String creatorId
        {
            get { return this.createUserId; }
            set { this.createUserId = value; }
        }
        public String questionType { get; set; }

        public String typeLevelLabelName { get; set; }

        public String clientCode { get; set; }

        public String lastUpdateTime { get; set; }

        public String referTimes { get; set; }

        /// <summary>
        /// 缓存的同步状态
        /// </summary>
        public int submitState { get; set; }

        /// <summary>
        /// 微课文件保存路径
        /// </summary>
       [JsonIgnore]
        public String jsonPath { get; set; }
        
        /// <summary>
        /// Always reports true; any assigned value, including one from JSON, is discarded.
        /// </summary>
        public bool isCanQuery
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// 未同步次数
        /// </summary>
        [JsonIgnore]
        public long UnSyncTimes { get; set; }
        public String Reserve { get; set; }
        public String _shareRange;
        /// <summary>
        /// Alias of createUserName, so JSON carries the creator name under both names.
        /// </summary>
        public String CreatorName
        {
            get
            {
                return createUserName;
            }
            set
            {
                createUserName = value;
            }
        }
        
        #endregion
    }
}
