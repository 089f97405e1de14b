/*
 * Holds one class node in the class-selection tree for a teaching task: its identity, its groups,
 * students and resource groups, expansion state, counts and several selection flags. Every
 * property except IsInitApplicableObject keeps a backing field and raises a notification under its
 * own name. Each collection getter creates an empty collection on first read. Members are not tied
 * together: changing a selection flag, a collection or a count updates nothing else, so callers
 * must keep them in step.
 */
using System.Collections.ObjectModel;
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model.TeachTask
{
    /// <summary>
    /// 教学任务班级对象类。
    /// </summary>
    public class TeachTaskClassInfo : ModelBase
    {
        private string _classId;
        private string _className;
        private bool _isGroup;
        private ObservableCollection<TeachTaskGroupInfo> _groupInfos;
        private ObservableCollection<TeachTaskStudentInfo> _studentInfos;
        private ObservableCollection<TeachTaskResourceGroupInfo> _teachTaskResourceGroupInfos;
        private bool _isExpend;
        /// <summary>
        /// StudentNumber and SelectedNumber are set independently. Nothing here keeps
        /// SelectedNumber within 0 to StudentNumber or recounts it from StudentInfos.
        /// </summary>
        private int _studentNumber;
        private int _selectedNumber;
        /// <summary>
        /// IsSelectedAll, IsSelectedAllStudent and IsSelectedAllGroup are three separate flags.
        /// Setting one leaves the others untouched, as well as every group's and student's own
        /// selection.
        /// </summary>
        private bool _isSelectedAll;
        private bool _isSelectedAllStudent;
        private bool _isSelectedAllGroup;
        /// <summary>
        /// IsResourceGroup, IsGroup and IsPersonalTask are independent booleans; no setter clears
        /// the others.
        /// </summary>
        private bool _isResourceGroup;
        private bool _isPersonalTask;

        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassId
        {
            set
            {
                _classId = value;
                this.RaisePropertyChanged("ClassId");
            }
            get { return _classId; }
        }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string ClassName
        {
            set
            {
                _className = value;
                this.RaisePropertyChanged("ClassName");
            }
            get { return _className; }
        }

        /// <summary>
        /// 班级是否有组
        /// </summary>
        public bool IsGroup
        {
            set
            {
                _isGroup = value;
                this.RaisePropertyChanged("IsGroup");
            }
            get { return _isGroup; }
        }

        /// <summary>
        /// 班级组集合
        /// </summary>
        public ObservableCollection<TeachTaskGroupInfo> GroupInfos
        {
            set
            {
                _groupInfos = value;
                this.RaisePropertyChanged("GroupInfos");
            }
            // Lazily created. Replacing it raises "GroupInfos", while adds and removes on the
            // existing instance surface only through its own CollectionChanged.
            get { return _groupInfos ?? (_groupInfos = new ObservableCollection<TeachTaskGroupInfo>()); }
        }

        /// <summary>
        /// 个人任务班级下的学生集合
        /// </summary>
        public ObservableCollection<TeachTaskStudentInfo> StudentInfos
        {
            set
            {
                _studentInfos = value;
                this.RaisePropertyChanged("StudentInfos");
            }
            // The getter fills this collection whether or not IsPersonalTask is set.
            get { return _studentInfos ?? (_studentInfos = new ObservableCollection<TeachTaskStudentInfo>()); }
        }

        /// <summary>
        /// 班级下资源组集合
        /// </summary>
        public ObservableCollection<TeachTaskResourceGroupInfo> TeachTaskResourceGroupInfos
        {
            set
            {
                _teachTaskResourceGroupInfos = value;
                this.RaisePropertyChanged("TeachTaskResourceGroupInfos");
            }
            get
            {
                // Same lazy creation. After the setter assigns null, the next read stores a fresh
                // empty collection.
                return _teachTaskResourceGroupInfos ??
                       (_teachTaskResourceGroupInfos = new ObservableCollection<TeachTaskResourceGroupInfo>());
            }
        }

        /// <summary>
        /// 班级树是否扩展了
        /// </summary>
        public bool IsExpend
        {
            set
            {
                _isExpend = value;
                this.RaisePropertyChanged("IsExpend");
            }
            get { return _isExpend; }
        }

        /// <summary>
        /// 班级学生数
        /// </summary>
        public int StudentNumber
        {
            set
            {
                _studentNumber = value;
                this.RaisePropertyChanged("StudentNumber");
            }
            get { return _studentNumber; }
        }

        /// <summary>
        /// 班级已选学生数
        /// </summary>
        public int SelectedNumber
        {
            set
            {
                _selectedNumber = value;
                this.RaisePropertyChanged("SelectedNumber");
            }
            get { return _selectedNumber; }
        }

        /// <summary>
        /// 是否选择全部学生
        /// </summary>
        public bool IsSelectedAll
        {
            set
            {
                _isSelectedAll = value;
                this.RaisePropertyChanged("IsSelectedAll");
            }
            get { return _isSelectedAll; }
        }

        /// <summary>
        /// 是否选择全部学生
        /// </summary>
        public bool IsSelectedAllStudent
        {
            set
            {
                _isSelectedAllStudent = value;
                this.RaisePropertyChanged("IsSelectedAllStudent");
            }
            get { return _isSelectedAllStudent; }
        }

        /// <summary>
        /// 是否选择全部学生组
        /// </summary>
        public bool IsSelectedAllGroup
        {
            set
            {
                _isSelectedAllGroup = value;
                this.RaisePropertyChanged("IsSelectedAllGroup");
            }
            get { return _isSelectedAllGroup; }
        }

        /// <summary>
        /// 班级是资源组模式
        /// </summary>
        public bool IsResourceGroup
        {
            set
            {
                _isResourceGroup = value;
                this.RaisePropertyChanged("IsResourceGroup");
            }
            get { return _isResourceGroup; }
        }

        /// <summary>
        /// 是个人任务
        /// </summary>
        public bool IsPersonalTask
        {
            set
            {
                _isPersonalTask = value;
                this.RaisePropertyChanged("IsPersonalTask");
            }
            get { return _isPersonalTask; }
        }

        /// <summary>
        /// 已经初始化适用对象
        /// </summary>
        public bool IsInitApplicableObject { get; set; }
    }
}
