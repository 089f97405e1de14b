/*
 * Models a pre-lesson item: PrepareLessonBase carries only an id and an order, and PrepareLesson
 * adds course, book and catalog context, a task list and author fields. Edits are tracked through
 * the inherited EditFlag and IsLoaded: once the lesson is loaded, any change to the task
 * collection sets EditFlag, and IsEdit also reports edits found in any task. Alias properties read
 * and write the matching native fields, so the same data is reachable under the names of the
 * resource cache and key interfaces.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.PublicInterface;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Attributes;

namespace RalmeNix.JsonModel.PrepareLesson
{
    /// <summary>
    /// 预习基类
    /// </summary>
    public class PrepareLessonBase : ModelBase
    {
        /// <summary>
        /// 预习id
        /// </summary>
        public string prepareLessonId { get; set; }
        /// <summary>
        /// 任务序号
        /// </summary>
        public string prepareLessonOrder{ get; set; }
    }



    /// <summary>
    /// 预习
    /// </summary>
    public class PrepareLesson : PrepareLessonBase, IResourceCache, IResourceKey
    {
        /// <summary>
        /// The handler is attached to the initial collection here. If taskList is replaced through
        /// its setter, the handler moves to the new collection.
        /// </summary>
        public PrepareLesson()
        {
            // Hooks the collection created by the field initializer; without this, adding tasks to
            // a new instance would never set EditFlag.
            taskList.CollectionChanged += taskList_CollectionChanged;
        }

        /// <summary>
        /// 标题
        /// </summary>
        private string _title;

        public string title
        {
            get { return _title; }
            set
            {
                _title = value;
                // resourcesName writes through this setter, so a rename through the alias also
                // raises the change.
                RaisePropertyChanged("title");
            }
        }
        /// <summary>
        /// 课时id
        /// </summary>
        public string courseHourId { get; set; }
        /// <summary>
        /// 教材id
        /// </summary>
        public string bookId { get; set; }
        /// <summary>
        /// 目录id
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
        private ObservableCollection<Task> _taskList = new ObservableCollection<Task>();
        /// <summary>
        /// 任务
        /// </summary>
        public ObservableCollection<Task> taskList
        {
            get
            {
                return _taskList;
            }
            set
            {
                // Unhooks the old collection first so it no longer sets this instance's EditFlag.
                // Assigning null leaves no collection hooked, and the getter then returns null.
                if (_taskList != null)
                {
                    _taskList.CollectionChanged -= taskList_CollectionChanged;
                }
                _taskList = value;
                if (_taskList != null)
                {
                    _taskList.CollectionChanged += taskList_CollectionChanged;
                }
                // Replacing the collection does not itself set EditFlag; only later adds, removes
                // or moves within the new collection do.
                RaisePropertyChanged("taskList");
            }
        }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public string createUserId { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        public string versionNum { get; set; }
        /// <summary>
        /// 预习code
        /// </summary>
        public string prepareLessonCode { get; set; }
        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string createUserName { get; set; }

        /// <summary>
        /// Returns true when this lesson's own EditFlag is set, otherwise on the first task that
        /// reports IsEdit. With a null or empty task list, EditFlag alone decides. For example,
        /// with EditFlag false and tasks [unchanged, edited], it returns true at the second task.
        /// </summary>
        public override bool IsEdit()
        {
            if (EditFlag)
            {
                return true;
            }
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


        private void taskList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Gated on IsLoaded, so filling the list before the lesson is marked loaded does not
            // count as an edit.
            if (IsLoaded)
            {
                EditFlag = true;
            }
        }

        /// <summary>
        /// Alias of prepareLessonId: both names read and write the same value.
        /// </summary>
        public string resourcesId
        {
            get
            {
                return prepareLessonId;
            }
            set
            {
                prepareLessonId = value;
            }
        }

        /// <summary>
        /// Alias of versionNum.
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
        /// Alias of prepareLessonCode.
        /// </summary>
        public string resourceCode
        {
            get
            {
                return prepareLessonCode;
            }
            set
            {
                prepareLessonCode = value;
            }
        }

        /// <summary>
        /// Alias of title, so it raises title's change notification on set.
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

        private string _contentType;
        public string contentType
        {
            get
            {
                // A null or empty value is replaced on read by the Other content type code and
                // then stored. After one read the field is no longer empty, and setting it to
                // empty again restores the default on the next read.
                if (string.IsNullOrEmpty(_contentType))
                {
                    _contentType = ContentTypeEnum.Other.EnumToString();
                }
                return _contentType;
            }
            set
            {
                _contentType = value;
            }
        }

        private string _subContentType;
        public string subContentType
        {
            get
            {
                // Defaults in the same way as contentType, here to the PreLesson code.
                if (string.IsNullOrEmpty(_subContentType))
                {
                    _subContentType = SubContentTypeEnum.PreLesson.EnumToString();
                }
                return _subContentType;
            }
            set
            {
                _subContentType = value;
            }
        }

        public string format { get; set; }

        /// <summary>
        /// Alias of schoolSection.
        /// </summary>
        public string sectionId
        {
            get { return schoolSection; }
            set { schoolSection = value; }
        }

        public string shareRange { get; set; }

        /// <summary>
        /// Alias of createUserId.
        /// </summary>
        public string creatorId
        {
            get
            {
                return createUserId;
            }
            set
            {
                createUserId = value;
            }
        }

        public string questionType { get; set; }

        public string typeLevelLabelName { get; set; }

        public string clientCode { get; set; }

        public string lastUpdateTime { get; set; }

        public string referTimes { get; set; }

        public int submitState { get; set; }

        /// <summary>
        /// Excluded from JSON, so its value is lost on a serialize-then-deserialize round trip.
        /// </summary>
        [JsonIgnore]
        public string jsonPath { get; set; }

        /// <summary>
        /// Always returns true; the setter discards its value, so input cannot change it.
        /// </summary>
        public bool isCanQuery { get { return true; } set { } }

        /// <summary>
        /// Excluded from JSON like jsonPath, so it does not survive a round trip.
        /// </summary>
        [JsonIgnore]
        public long UnSyncTimes { get; set; }

        public string Reserve { get; set; }
        /// <summary>
        /// Alias of createUserName.
        /// </summary>
        public string CreatorName
        {
            get { return createUserName; }
            set { createUserName = value; }
        }
    }

    }
