/*
 * Models one student group inside a class for task assignment. It holds a ClassId for its class,
 * the group's id and name, a charge id and name, its students and two selection flags. Each setter
 * stores its field and raises a notification under its property name on every assignment, with no
 * check for an unchanged value.
 */
using RalmeNix.LaunchMVVM.Model;
using System.Collections.ObjectModel;

namespace AddinService.Model.TeachTask
{
    /// <summary>
    /// 教学任务组对象类
    /// </summary>
    public class TeachTaskGroupInfo : ModelBase
    {
        private string _classId;
        private string _groupId;
        private string _groupName;
        private string _chargeId;
        private string _chargeName;
        private ObservableCollection<TeachTaskStudentInfo> _studentInfos;
        private bool _isSelected;
        private bool _isSelectedAll;

        public string ClassId
        {
            // A plain string copy of the owning class's id; nothing here updates it if that class
            // changes.
            set { _classId = value; this.RaisePropertyChanged("ClassId"); }
            get { return _classId; }
        }

        /// <summary>
        /// 组id
        /// </summary>
        public string GroupId
        {
            set { _groupId = value; this.RaisePropertyChanged("GroupId"); }
            get { return _groupId; }
        }

        /// <summary>
        /// 组名
        /// </summary>
        public string GroupName
        {
            set { _groupName = value; this.RaisePropertyChanged("GroupName"); }
            get { return _groupName; }
        }

        /// <summary>
        /// 课题组名称ID
        /// </summary>
        public string ChargeId
        {
            set { _chargeId = value; this.RaisePropertyChanged("ChargeId"); }
            get { return _chargeId; }
        }

        /// <summary>
        /// 课题组名称名称
        /// </summary>
        public string ChargeName
        {
            set { _chargeName = value; this.RaisePropertyChanged("ChargeName"); }
            get { return _chargeName; }
        }

        /// <summary>
        /// 组下的学生信息集合
        /// </summary>
        public ObservableCollection<TeachTaskStudentInfo> StudentInfos
        {
            set { _studentInfos = value; this.RaisePropertyChanged("StudentInfos"); }
            // Created empty on first read. The same instance is returned afterwards until the
            // setter replaces it.
            get { return _studentInfos ?? (_studentInfos = new ObservableCollection<TeachTaskStudentInfo>()); }
        }
        /// <summary>
        /// 是否选择
        /// </summary>
        public bool IsSelected
        {
            // IsSelected and IsSelectedAll are independent. Setting either changes neither the
            // other flag nor any student in StudentInfos.
            set { _isSelected = value; this.RaisePropertyChanged("IsSelected"); }
            get { return _isSelected; }
        }

        /// <summary>
        /// 是否选择所有学生
        /// </summary>
        public bool IsSelectedAll
        {
            set { _isSelectedAll = value; this.RaisePropertyChanged("IsSelectedAll"); }
            get { return _isSelectedAll; }
        }
    }
}
