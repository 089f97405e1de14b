/*
 * Represents one student's result for a class activity task as a bindable view model: identity and
 * group strings, submitted content, status, selection and comparison flags, snapshot and playback
 * links, and answer or drawing results. Most properties store into a backing field and then raise
 * a change notice under their own name, so a bound view updates on each assignment. groupName,
 * TaskType, studentId, isTop, everCompared and EverCompared raise none. EverCompared reads through
 * to everCompared until it holds a value of its own.
 */
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.PushResource.getContentTaskAnswer;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace AddinService.Model.Ratio
{
    /// <summary>
    /// 活动任务的结果集对应Model
    /// </summary>
    public class TaskResultModel : ViewModelBase
    {
        /// <summary>
        /// 分组名
        /// </summary>
        public string groupName { get; set; }

        /// <summary>
        /// 作业类型 0:学生作业 1:具体作业
        /// </summary>
        public string TaskType { get; set; }

        /// <summary>
        /// 学生Id
        /// </summary>
        public string studentId { get; set; }

        private string _studentName;
        /// <summary>
        /// 学生 姓名
        /// </summary>
        public string studentName
        {
            get
            {
                return _studentName;
            }
            set
            {
                _studentName = value;
                // The name passed here must match the property name exactly, or bindings to
                // studentName will not refresh; the same holds for every notifying setter below.
                RaisePropertyChanged("studentName");
            }
        }

        private string _resultContent;

        /// <summary>
        /// 提交结果信息
        /// </summary>
        public string ResultContent
        {
            get
            {
                return _resultContent;
            }
            set
            {
                _resultContent = value;
                RaisePropertyChanged("ResultContent");
            }
        }

        /// <summary>
        /// 是否提交优秀 1：是 0：否
        /// </summary>
        public string isTop { get; set; }

        private string _status;

        /// <summary>
        /// 状态  学生末收到 0 收到但没有提交 1 提交 2第二次提交
        /// </summary>
        public string status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                // Any string is stored without checking it against the documented codes, and the
                // notice is raised even when the value is unchanged.
                RaisePropertyChanged("status");
            }
        }

        /// <summary>
        /// 学生是否被选中
        /// </summary>
        private bool _isChoice;

        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsChoice
        {
            get
            {
                return _isChoice;
            }
            set
            {
                _isChoice = value;
                RaisePropertyChanged("IsChoice");
            }
        }

        /// <summary>
        /// 是否是当前对比结果
        /// </summary>
        private bool _isCurrent;

        /// <summary>
        /// 是否是当前对比学生
        /// </summary>
        public bool IsCurrent
        {
            get
            {
                return _isCurrent;
            }
            set
            {
                _isCurrent = value;
                // IsChoice and IsCurrent are independent flags; nothing in this model keeps one in
                // step with the other or with other students.
                RaisePropertyChanged("IsCurrent");
            }
        }

        /// <summary>
        /// 对比结果Id
        /// </summary>
        private string _taskResultId;
        public string TaskResultId
        {
            get
            {
                return _taskResultId;
            }
            set
            {
                _taskResultId = value;
                RaisePropertyChanged("TaskResultId");
            }
        }

        /// <summary>
        /// Starts true, so a new result can be operated on until something sets this to false.
        /// </summary>
        private bool _operateEnabled = true;

        /// <summary>
        /// 是否可操作
        /// </summary>
        public bool OperateEnabled
        {
            get
            {
                return _operateEnabled;
            }
            set
            {
                _operateEnabled = value;
                RaisePropertyChanged("OperateEnabled");
            }
        }

        /// <summary>
        /// 资源URL
        /// </summary>
        private string _snapShotUrl;
        public string SnapShotUrl
        {
            get
            {
                return _snapShotUrl;
            }
            set
            {
                _snapShotUrl = value;
                RaisePropertyChanged("SnapShotUrl");
            }
        }

        /// <summary>
        /// 截图UI
        /// </summary>
        private object _snapshotUi;
        public object SnapshotUi
        {
            get
            {
                return _snapshotUi;
            }
            set
            {
                _snapshotUi = value;
                RaisePropertyChanged("SnapshotUi");
            }
        }

        /// <summary>
        /// 资源播放
        /// </summary>
        private string _zipmmUrl;
        public string ZipmmUrl
        {
            get
            {
                return _zipmmUrl;
            }
            set
            {
                _zipmmUrl = value;
                RaisePropertyChanged("ZipmmUrl");
            }
        }

        /// <summary>
        /// 抢答结果
        /// </summary>
        private List<ContentAnswerInfo> _contentAnswerList;
        /// <summary>
        /// 抢答结果
        /// </summary>
        public List<ContentAnswerInfo> contentAnswerList
        {
            get
            {
                return _contentAnswerList;
            }
            set
            {
                _contentAnswerList = value;
                RaisePropertyChanged("contentAnswerList");
            }
        }


        /// <summary>
        /// 绘画结果
        /// </summary>
        private ObservableCollection<ResultPicList> _resultPicList;
        /// <summary>
        /// 绘画结果
        /// </summary>
        public ObservableCollection<ResultPicList> resultPicList
        {
            get
            {
                // This getter never returns null: the first read after construction, or after null
                // was assigned, creates an empty collection. That creation raises no change
                // notice, since it writes the field directly.
                if (this._resultPicList == null)
                {
                    this._resultPicList = new ObservableCollection<ResultPicList>();
                }
                return this._resultPicList;
            }
            set
            {
                this._resultPicList = value;
                this.RaisePropertyChanged("resultPicList");
            }
        }

        /// <summary>
        /// 是否已对比
        /// </summary>
        public string everCompared { get; set; }

        private string _everCompared;

        public string EverCompared
        {
            get
            {
                // The first non-null read copies everCompared into the field and keeps it.
                // Example: with everCompared "1", a read returns "1"; setting everCompared to "0"
                // afterwards still reads "1". While everCompared is null the field stays null, so
                // each read tries again.
                return _everCompared ?? (_everCompared = everCompared);
            }
            set
            {
                // No change notice is raised here, unlike the other setters; assigning null makes
                // the next read fall back to everCompared.
                _everCompared = value;
            }
        }
    }
}
