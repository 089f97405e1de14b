/*
 * Holds one child step of a teaching task as a bindable model. Plain setters store a backing field
 * and raise a change notification under the property's own name. Collection getters create an
 * empty collection on first read, so callers never see null. The IsChoiceType setter keeps the
 * voting state consistent: it pushes its value into every vote item and clears the multiple-choice
 * settings when switched off. Per-class publish data lives in TeachTaskPublishClasses, and the
 * static Get/Set helpers find the first entry whose ClassId equals the given id and read or write
 * one of its fields.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using RalmeNix.JsonModel.Interface;
using RalmeNix.LaunchMVVM.Model;
using AddinService.Enum.TeachTask;

namespace AddinService.Model.TeachTask
{
    /// <summary>
    /// 教学任务子环节信息类。
    /// </summary>
    public class TeachChildTaskInfo : ModelBase, IParameter
    {
        private string _taskId;
        private string _courseTaskId;
        private string _topicTaskId;
        /// <summary>
        /// Public field: writing it directly skips the ContentId setter, so no change notification
        /// is raised.
        /// </summary>
        public string _contentId;
        private int _sortNumber;
        private string _title;
        private string _description;
        private TeachTaskType _teachTaskType;
        private string _secondTeachTaskType;
        private int _maxVideoCount;
        private ObservableCollection<TaskFileInfo> _videos;
        private int _maxPaperCount;
        private ObservableCollection<TaskFileInfo> _papers;
        private int _maxResourceCount;
        private ObservableCollection<TaskFileInfo> _resources;
        private int _maxMapCount;
        private string _examinationType;
        private bool _isChoiceType;
        private bool _isMultipleChoice;
        private string _maxChoiceCount;
        private ObservableCollection<VoteItem> _voteItems;
        /// <summary>
        /// Starts as Visibility.Visible, the zero value of the enum, until something assigns it.
        /// </summary>
        private Visibility _titleVisibility;
        private ObservableCollection<TeachTaskApplicableObjectInfo> _teachTaskApplicableObjectInfos;
        private ObservableCollection<TeachTaskPublishClass> _teachTaskPublishClasses;
        /// <summary>
        /// Like _contentId, these public fields skip the notifying setters when written directly.
        /// </summary>
        public string _applicableObject;
        public string _applicableClass;
        private bool _isNewTask;
        private bool _isSupportScoreVote;
        private bool _isEnglishCompositionTipsShow;

        public string TaskId
        {
            set
            {
                _taskId = value;
                RaisePropertyChanged("TaskId");
            }
            get { return _taskId; }
        }

        public string CourseTaskId
        {
            set
            {
                _courseTaskId = value;
                RaisePropertyChanged("CourseTaskId");
            }
            get { return _courseTaskId; }
        }

        public string TopicTaskId
        {
            set
            {
                _topicTaskId = value;
                RaisePropertyChanged("TopicTaskId");
            }
            get { return _topicTaskId; }
        }

        public string ContentId
        {
            set
            {
                _contentId = value;
                RaisePropertyChanged("ContentId");
            }
            get { return _contentId; }
        }

        public int SortNumber
        {
            set
            {
                _sortNumber = value;
                RaisePropertyChanged("SortNumber");
            }
            get { return _sortNumber; }
        }

        public string Title
        {
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
            get { return _title; }
        }

        public string Description
        {
            set
            {
                _description = value;
                RaisePropertyChanged("Description");
            }
            get { return _description; }
        }

        public TeachTaskType TeachTaskType
        {
            set
            {
                _teachTaskType = value;
                RaisePropertyChanged("TeachTaskType");
            }
            get { return _teachTaskType; }
        }

        public string SecondTeachTaskType
        {
            set
            {
                _secondTeachTaskType = value;
                RaisePropertyChanged("SecondTeachTaskType");
            }
            get { return _secondTeachTaskType; }
        }

        /// <summary>
        /// Auto-property with no notification. The constructor starts it as true, so a new step has
        /// no answer time limit until a caller clears it.
        /// </summary>
        public bool IsAnswerTimeNoLimit { get; set; }

        /// <summary>
        /// Plain value with no notification, set to 0 by the constructor.
        /// </summary>
        public int AnswerTime { get; set; }

        public int MaxVideoCount
        {
            set
            {
                _maxVideoCount = value;
                RaisePropertyChanged("MaxVideoCount");
            }
            get { return _maxVideoCount; }
        }

        public ObservableCollection<TaskFileInfo> Videos
        {
            set
            {
                _videos = value;
                RaisePropertyChanged("Videos");
            }
            get
            {
                // Creates and stores an empty collection on first read, and again on the next read
                // after the setter assigns null, so the getter never returns null. Replacing the
                // collection raises "Videos", but handlers attached to the old collection's
                // CollectionChanged stay on the old instance.
                return _videos ?? (_videos = new ObservableCollection<TaskFileInfo>());
                
            }
        }

        public int MaxPaperCount
        {
            set
            {
                _maxPaperCount = value;
                RaisePropertyChanged("MaxPaperCount");
            }
            get { return _maxPaperCount; }
        }

        public ObservableCollection<TaskFileInfo> Papers
        {
            set
            {
                _papers = value;
                RaisePropertyChanged("Papers");
            }
            get
            {
                // Same lazy creation as Videos.
                return _papers ?? (_papers = new ObservableCollection<TaskFileInfo>());
                
            }
        }

        public int MaxResourceCount
        {
            set
            {
                _maxResourceCount = value;
                RaisePropertyChanged("MaxResourceCount");
            }
            get { return _maxResourceCount; }
        }

        public ObservableCollection<TaskFileInfo> Resources
        {
            set
            {
                _resources = value;
                RaisePropertyChanged("Resources");
            }
            get
            {
                // Same lazy creation as Videos.
                return _resources ?? (_resources = new ObservableCollection<TaskFileInfo>());
            }
        }

        public int MaxMapCount
        {
            set
            {
                _maxMapCount = value;
                RaisePropertyChanged("MaxMapCount");
            }
            get { return _maxMapCount; }
        }

        public string ExaminationType
        {
            set
            {
                _examinationType = value;
                RaisePropertyChanged("ExaminationType");
            }
            get { return _examinationType; }
        }

        public bool IsChoiceType
        {
            // There is no equality check, so assigning the current value again still rewrites
            // every vote item.
            set
            {
                _isChoiceType = value;
                RaisePropertyChanged("IsChoiceType");
                // Reading VoteItems creates an empty collection if none exists, so the loop simply
                // does nothing when no items were added.
                foreach (var item in VoteItems)
                {
                    item.IsChoiceType = _isChoiceType;
                    // Choice mode zeroes each item's score, and leaving it restores the score from
                    // the item's number. For example, an item with ItemNumber 3 gets ItemPoint "3"
                    // when IsChoiceType becomes false and "0" when it becomes true.
                    item.ItemPoint = _isChoiceType ? "0" : item.ItemNumber.ToString();
                }
                // Switching choice mode off also resets the multi-select settings through their
                // setters, so each raises its own notification. Switching it on leaves them as
                // they were.
                if (!_isChoiceType)
                {
                    IsMultipleChoice = false;
                    MaxChoiceCount = "0";
                }
            }
            get { return _isChoiceType; }
        }

        public bool IsMultipleChoice
        {
            set
            {
                _isMultipleChoice = value;
                RaisePropertyChanged("IsMultipleChoice");
            }
            get { return _isMultipleChoice; }
        }

        /// <summary>
        /// Held as a string. The constructor and the IsChoiceType setter both use "0" as the reset
        /// value.
        /// </summary>
        public string MaxChoiceCount
        {
            set
            {
                _maxChoiceCount = value;
                RaisePropertyChanged("MaxChoiceCount");
            }
            get { return _maxChoiceCount; }
        }

        public ObservableCollection<VoteItem> VoteItems
        {
            set
            {
                _voteItems = value;
                RaisePropertyChanged("VoteItems");
            }
            get
            {
                // Lazy creation as with Videos. The IsChoiceType setter reads this getter to reach
                // the items.
                return _voteItems ?? (_voteItems = new ObservableCollection<VoteItem>());
            }
        }

        public Visibility TitleVisibility
        {
            set
            {
                _titleVisibility = value;
                RaisePropertyChanged("TitleVisibility");
            }
            get { return _titleVisibility; }
        }

        public ObservableCollection<TeachTaskApplicableObjectInfo> TeachTaskApplicableObjectInfos
        {
            set
            {
                _teachTaskApplicableObjectInfos = value;
                RaisePropertyChanged("TeachTaskApplicableObjectInfos");
            }
            get
            {
                return _teachTaskApplicableObjectInfos ?? (_teachTaskApplicableObjectInfos = new ObservableCollection<TeachTaskApplicableObjectInfo>());
            }
        }

        public ObservableCollection<TeachTaskPublishClass> TeachTaskPublishClasses
        {
            set
            {
                _teachTaskPublishClasses = value;
                RaisePropertyChanged("TeachTaskPublishClasses");
            }
            get
            {
                // Because of the lazy creation, the static lookup helpers below create and store
                // an empty collection as a side effect when none exists yet.
                return _teachTaskPublishClasses ?? (_teachTaskPublishClasses = new ObservableCollection<TeachTaskPublishClass>());
            }
        }

        public string ApplicableObject
        {
            set
            {
                _applicableObject = value;
                RaisePropertyChanged("ApplicableObject");
            }
            get { return _applicableObject; }
        }

        public string ApplicableClass
        {
            set
            {
                _applicableClass = value;
                RaisePropertyChanged("ApplicableClass");
            }
            get { return _applicableClass; }
        }

        public bool IsNewTask
        {
            set
            {
                _isNewTask = value;
                // Notifies with an empty name instead of "IsNewTask". Under the
                // INotifyPropertyChanged convention, an empty name tells listeners that all
                // properties of the object may have changed.
                RaisePropertyChanged("");
            }
            get { return _isNewTask; }
        }

        public bool IsSupportScoreVote
        {
            set
            {
                _isSupportScoreVote = value;
                RaisePropertyChanged("IsSupportScoreVote");
            }
            get { return _isSupportScoreVote; }
        }

        public bool IsEnglishCompositionTipsShow
        {
            set
            {
                _isEnglishCompositionTipsShow = value;
                RaisePropertyChanged("IsEnglishCompositionTipsShow");
            }
            get { return _isEnglishCompositionTipsShow; }
        }

        /// <summary>
        /// MaxChoiceCount goes through its setter and raises a notification, while AnswerTime and
        /// IsAnswerTimeNoLimit are plain auto-properties.
        /// </summary>
        public TeachChildTaskInfo()
        {
            this.MaxChoiceCount = "0";
            this.AnswerTime = 0;
            this.IsAnswerTimeNoLimit = true;
        }

        /// <summary>
        /// Returns the PublishId of the first publish-class entry whose ClassId equals classId by
        /// ordinal string comparison, or "" when none matches. A null teachChildTaskInfo throws
        /// NullReferenceException, and a null classId matches only an entry whose ClassId is also
        /// null.
        /// </summary>
        public static string GetPublisthId(TeachChildTaskInfo teachChildTaskInfo, string classId)
        {
            if (teachChildTaskInfo.TeachTaskPublishClasses != null)
            {
                // FirstOrDefault means that when several entries share a ClassId, only the
                // earliest in the collection is used. The other helpers below behave the same way.
                TeachTaskPublishClass teachTaskPublishClass = teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == classId);
                if (teachTaskPublishClass != null)
                {
                    return teachTaskPublishClass.PublishId;
                }
                return "";
            }
            return "";
        }

        /// <summary>
        /// Same lookup as GetPublisthId, returning the matched entry's PublishStatus or "".
        /// </summary>
        public static string GetStatus(TeachChildTaskInfo teachChildTaskInfo, string classId)
        {
            if (teachChildTaskInfo.TeachTaskPublishClasses != null)
            {
                TeachTaskPublishClass teachTaskPublishClass = teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == classId);
                if (teachTaskPublishClass != null)
                {
                    return teachTaskPublishClass.PublishStatus;
                }
                return "";
            }
            return "";
        }

        /// <summary>
        /// Writes Status onto the first matching entry. When no entry matches, nothing changes and
        /// no error is raised.
        /// </summary>
        public static void SetStatus(TeachChildTaskInfo teachChildTaskInfo, string classId, string Status)
        {
            if (teachChildTaskInfo.TeachTaskPublishClasses != null)
            {
                TeachTaskPublishClass teachTaskPublishClass = teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == classId);
                if (teachTaskPublishClass != null)
                {
                    teachTaskPublishClass.PublishStatus = Status;
                }
            }
        }

        /// <summary>
        /// 取得当前班级的任务的重答标识符
        /// </summary>
        /// <param name="teachChildTaskInfo">当前环节任务</param>
        /// <param name="classId">班级ID</param>
        /// <returns>重新提交标识。TRUE:允许重新提交。FALSE：不允许重新提交</returns>
        public static bool GetCanResubmit(TeachChildTaskInfo teachChildTaskInfo, string classId)
        {
            // A class with no matching entry reports false, so a missing publish record reads the
            // same as resubmission not being allowed.
            if (teachChildTaskInfo.TeachTaskPublishClasses != null)
            {
                TeachTaskPublishClass teachTaskPublishClass = teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == classId);
                if (teachTaskPublishClass != null)
                {
                    return teachTaskPublishClass.CanResubmit;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 设置环节任务中班级下是否允许学生重新提交
        /// </summary>
        /// <param name="teachChildTaskInfo">当前环节任务</param>
        /// <param name="classId">班级ID</param>
        /// <param name="CanResubmit">重新提交标识。TRUE:允许重新提交。FALSE：不允许重新提交</param>
        public static void SetCanResubmit(TeachChildTaskInfo teachChildTaskInfo, string classId, bool CanResubmit)
        {
            // Does nothing when classId has no entry, so the flag cannot be stored before that
            // class's publish record exists.
            if (teachChildTaskInfo.TeachTaskPublishClasses != null)
            {
                TeachTaskPublishClass teachTaskPublishClass = teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == classId);
                if (teachTaskPublishClass != null)
                {
                    teachTaskPublishClass.CanResubmit = CanResubmit;
                }
            }
        }

        /// <summary>
        /// Same lookup, returning the matched entry's PictureCatalogId or "".
        /// </summary>
        public static string GetCatalogId(TeachChildTaskInfo teachChildTaskInfo, string classId)
        {
            if (teachChildTaskInfo.TeachTaskPublishClasses != null)
            {
                TeachTaskPublishClass teachTaskPublishClass = teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == classId);
                if (teachTaskPublishClass != null)
                {
                    return teachTaskPublishClass.PictureCatalogId;
                }
                return "";
            }
            return "";
        }

        /// <summary>
        /// Lets outside code raise a notification by name. This is needed after changing AnswerTime
        /// or IsAnswerTimeNoLimit, since those auto-properties raise none themselves.
        /// </summary>
        public void NotifyPropertyName(string propertyName)
        {
            this.RaisePropertyChanged(propertyName);
        }
    }
}
