/*
 * Holds one student as placed in a class for a teaching task: identity, group membership, seat
 * position, avatar address and a selection flag for lists. Each setter stores the value and raises
 * change notification under its own property name, so bound views follow every edit.
 */
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model.TeachTask
{
    public class TeachTaskStudentInfo : ModelBase
    {
        private string _classId;
        /// <summary>
        /// 班级Id
        /// </summary>
        public string ClassId
        {
            get { return _classId; }
            set { _classId = value; RaisePropertyChanged("ClassId"); }
        }

        private string _studentId;
        /// <summary>
        /// 学生Id
        /// </summary>
        public string StudentId
        {
            get { return _studentId; }
            set { _studentId = value; RaisePropertyChanged("StudentId"); }
        }

        private string _studentName;
        /// <summary>
        /// 学生姓名
        /// </summary>
        public string StudentName
        {
            get { return _studentName; }
            set { _studentName = value; RaisePropertyChanged("StudentName"); }
        }

        /// <summary>
        /// GroupId and GroupName are separate strings, and nothing here keeps them consistent with
        /// each other or with GroupNo.
        /// </summary>
        private string _groupId;
        /// <summary>
        /// 小组Id
        /// </summary>
        public string GroupId
        {
            get { return _groupId; }
            set { _groupId = value; RaisePropertyChanged("GroupId"); }
        }

        private string _groupName;
        /// <summary>
        /// 小组名称
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; RaisePropertyChanged("GroupName"); }
        }

        /// <summary>
        /// GroupNo, ColumnNum and RowNum are ints that start at 0 until set, so an unset seat reads
        /// as 0 rather than as missing. No range is checked.
        /// </summary>
        private int _groupNo;
        /// <summary>
        /// 座位组号
        /// </summary>
        public int GroupNo
        {
            get { return _groupNo; }
            set { _groupNo = value; RaisePropertyChanged("GroupNo"); }
        }

        private int _columnNum;
        /// <summary>
        /// 列号
        /// </summary>
        public int ColumnNum
        {
            get { return _columnNum; }
            set { _columnNum = value; RaisePropertyChanged("ColumnNum"); }
        }

        private int _rowNum;
        /// <summary>
        /// 行号
        /// </summary>
        public int RowNum
        {
            get { return _rowNum; }
            set { _rowNum = value; RaisePropertyChanged("RowNum"); }
        }

        /// <summary>
        /// Defaults to false, so a student counts as an ordinary member rather than a leader until
        /// told otherwise.
        /// </summary>
        private bool _isGroupCharge;
        /// <summary>
        /// 是否组长
        /// </summary>
        public bool IsGroupCharge
        {
            get { return _isGroupCharge; }
            set { _isGroupCharge = value; RaisePropertyChanged("IsGroupCharge"); }
        }

        /// <summary>
        /// The address is stored as given and is not checked or loaded here.
        /// </summary>
        private string _faceUrl;
        /// <summary>
        /// 头像图片URL路径
        /// </summary>
        public string FaceUrl
        {
            get { return _faceUrl; }
            set { _faceUrl = value; RaisePropertyChanged("FaceUrl"); }
        }

        /// <summary>
        /// This is selection state for the view only, and it starts false.
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; RaisePropertyChanged("IsSelected"); }
        }
    }
}
