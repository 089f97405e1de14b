/*
 * Response model for the getPaperAnswerResult portal. It describes one published paper for a
 * class: its identity and publish settings, counts of students by answer state, a group list and
 * level results. Most properties keep a private field and raise a change through
 * RaisePropertyChanged only when the new value differs, so assigning the same value again stays
 * quiet. The group list is created lazily on first read and is dropped by Dispose. The trailing
 * auto-properties carry no notification.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult
{
    /// <summary>
    /// The Portal attribute names the same portal as the request and sets IsFilterJsonLog to true.
    /// </summary>
    [Portal(ProtalName = "getPaperAnswerResult", IsFilterJsonLog = true)]
    public class GetPaperAnswerResultResp : ModelBase, IDisposable, IRespBase
    {
        private string _status;
        /// <summary>
        /// NonSerialized and JsonIgnore together keep the disposed flag out of both binary and JSON
        /// serialization, so it lives only in this instance.
        /// </summary>
        [NonSerialized]
        [JsonIgnore]
        private bool _disposed;
        private string _paperId;
        private string _examName;
        private string _publishDate;
        private string _coverPath;
        private string _isAllowEval;
        private string _canResubmit;
        private string _publishType;
        private string _isSendBackResult;
        private string _isSendBackAnswer;
        private string _isSendBackNote;
        private string _isTimeLimit;
        private int _limitTime;
        private string _finishTime;
        private int _notReceiveCount;
        private int _notAnswerCount;
        private int _answerCount;
        private int _notJoinCount;
        /// <summary>
        /// Backing list for groupInfoList; it is null until the getter first runs, and again after
        /// Dispose.
        /// </summary>
        private ObservableCollection<GroupInfo> _groupInfoList;

        /// <summary>
        /// 答题情况，0：学生已答题，1：学生没答题
        /// </summary>
        public string status
        {
            get { return _status; }
            set
            {
                // Strings compare by value here, so setting status to "0" twice raises one change,
                // not two.
                if (value != _status)
                {
                    _status = value;
                    RaisePropertyChanged("status");
                }
            }
        }
        /// <summary>
        /// Runs cleanup with disposing set to true, then calls GC.SuppressFinalize so the runtime
        /// does not run a finalizer for this instance afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Protected and not virtual, so a subclass can call it but cannot replace the cleanup.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            // A second Dispose returns here without doing anything.
            if (_disposed)
            {
                return;
            }
            // Public Dispose always passes true; a false value would skip releasing the list and
            // only mark the object disposed.
            if (disposing)
            {
                // Only the group list reference is released, and no change is raised for it; all
                // other fields keep their values.
                _groupInfoList = null;
            }
            _disposed = true;
        }

        public string paperId
        {
            get { return _paperId; }
            set
            {
                if (value != _paperId)
                {
                    _paperId = value;
                    RaisePropertyChanged("paperId");
                }
            }
        }

        public string examName
        {
            get { return _examName; }
            set
            {
                if (value != _examName)
                {
                    _examName = value;
                    RaisePropertyChanged("examName");
                }
            }
        }

        public string publishDate
        {
            get { return _publishDate; }
            set
            {
                if (value != _publishDate)
                {
                    _publishDate = value;
                    RaisePropertyChanged("publishDate");
                }
            }
        }

        /// <summary>
        /// 封面地址
        /// </summary>
        public string coverPath
        {
            get { return _coverPath; }
            set
            {
                if (value != _coverPath)
                {
                    _coverPath = value;
                    RaisePropertyChanged("coverPath");
                }
            }
        }

        public string isAllowEval
        {
            get { return _isAllowEval; }
            set
            {
                if (value != _isAllowEval)
                {
                    _isAllowEval = value;
                    RaisePropertyChanged("isAllowEval");
                }
            }
        }

        public string canResubmit
        {
            get { return _canResubmit; }
            set
            {
                if (value != _canResubmit)
                {
                    _canResubmit = value;
                    RaisePropertyChanged("canResubmit");
                }
            }
        }
        public string publishType
        {
            get { return _publishType; }
            set
            {
                if (value != _publishType)
                {
                    _publishType = value;
                    RaisePropertyChanged("publishType");
                }
            }
        }

        public string isSendBackResult
        {
            get { return _isSendBackResult; }
            set
            {
                if (value != _isSendBackResult)
                {
                    _isSendBackResult = value;
                    RaisePropertyChanged("isSendBackResult");
                }
            }
        }

        public string isSendBackAnswer
        {
            get { return _isSendBackAnswer; }
            set
            {
                if (value != _isSendBackAnswer)
                {
                    _isSendBackAnswer = value;
                    RaisePropertyChanged("isSendBackAnswer");
                }
            }
        }

        public string isSendBackNote
        {
            get { return _isSendBackNote; }
            set
            {
                if (value != _isSendBackNote)
                {
                    _isSendBackNote = value;
                    RaisePropertyChanged("isSendBackNote");
                }
            }
        }
        public string isTimeLimit
        {
            get { return _isTimeLimit; }
            set
            {
                if (value != _isTimeLimit)
                {
                    _isTimeLimit = value;
                    RaisePropertyChanged("isTimeLimit");
                }
            }
        }

        public int limitTime
        {
            get { return _limitTime; }
            set
            {
                // Integer counts use the same guard: assigning the current number raises nothing.
                if (value != _limitTime)
                {
                    _limitTime = value;
                    RaisePropertyChanged("limitTime");
                }
            }
        }

        public string finishTime
        {
            get { return _finishTime; }
            set
            {
                if (value != _finishTime)
                {
                    _finishTime = value;
                    RaisePropertyChanged("finishTime");
                }
            }
        }
        public int notReceiveCount
        {
            get { return _notReceiveCount; }
            set
            {
                if (value != _notReceiveCount)
                {
                    _notReceiveCount = value;
                    RaisePropertyChanged("notReceiveCount");
                }
            }
        }
        public int notAnswerCount
        {
            get { return _notAnswerCount; }
            set
            {
                if (value != _notAnswerCount)
                {
                    _notAnswerCount = value;
                    RaisePropertyChanged("notAnswerCount");
                }
            }
        }

        public int answerCount
        {
            get { return _answerCount; }
            set
            {
                if (value != _answerCount)
                {
                    _answerCount = value;
                    RaisePropertyChanged("answerCount");
                }
            }
        }

        /// <summary>
        /// 未加入班级人数
        /// </summary>
        public int notJoinCount
        {
            get { return _notJoinCount; }
            set
            {
                if (value != _notJoinCount)
                {
                    _notJoinCount = value;
                    RaisePropertyChanged("notJoinCount");
                }
            }
        }

        public ObservableCollection<GroupInfo> groupInfoList
        {
            // Reading never yields null. A missing list is replaced by a new empty collection on
            // first access, including after Dispose has cleared it.
            get { return _groupInfoList ?? (_groupInfoList = new ObservableCollection<GroupInfo>()); }
            set
            {
                // Unlike the scalar setters, this one raises a change on every assignment and
                // accepts null; the next read then creates an empty list.
                _groupInfoList = value;
                RaisePropertyChanged("groupInfoList");
            }
        }


        /// <summary>
        /// 所有层级结果
        /// </summary>
        public global::System.Collections.Generic.List<LevelResultInfo> paperLevelList { get; set; }

        /// <summary>
        /// 当前时间，格式Yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string currentTime { get; set; }

        /// <summary>
        /// 自动分组ID
        /// </summary>
        public string autoGroupId { get; set; }

        /// <summary>
        /// 响应结果
        /// </summary>
        public ServerResult serverResult { get; set; }


    }
    /// <summary>
    /// Group item with two student lists and a visibility value; the lists are not created lazily,
    /// so they stay null until set.
    /// </summary>
    public class GroupInfo : ModelBase
    {
        /// <summary>
        /// 小组ID
        /// </summary>
        public string groupId { get; set; }

        /// <summary>
        /// 小组名称
        /// </summary>
        public string groupName { get; set; }

        /// <summary>
        /// 小组序号，从1开始
        /// </summary>
        public string groupNo { get; set; }

        /// <summary>
        /// 四人组 学生列表
        /// </summary>
        private ObservableCollection<GroupStudent> _student4GroupList;
        /// <summary>
        /// Setting either student list raises a change even when the same collection is assigned
        /// again.
        /// </summary>
        public ObservableCollection<GroupStudent> student4GroupList
        {
            get { return _student4GroupList; }
            set
            {
                _student4GroupList = value;
                RaisePropertyChanged("student4GroupList");
            }
        }

        /// <summary>
        /// 学生列表
        /// </summary>
        private ObservableCollection<GroupStudent> _studentList;
        public ObservableCollection<GroupStudent> studentList
        {
            get { return _studentList; }
            set
            {
                _studentList = value;
                RaisePropertyChanged("studentList");
            }
        }

        /// <summary>
        /// 是否分组
        /// </summary>
        private Visibility _isGroupVisibility;
        /// <summary>
        /// Stored as a System.Windows Visibility, which ties this model to the WPF types; an unset
        /// field holds the enum's default, Visible.
        /// </summary>
        public Visibility IsGroupVisibility
        {
            get { return _isGroupVisibility; }
            set
            {
                _isGroupVisibility = value;
                RaisePropertyChanged("IsGroupVisibility");
            }
        }
    }
}
