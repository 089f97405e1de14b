/*
 * Bindable seating models for the comparison view. Student is one seat entry of
 * SeatsInfo.studentList, and ColumnStudents groups students under a column number. Both notify
 * through ModelBase's RaisePropertyChanged. In Student only the name, answer flag, check flag and
 * seat flag notify; code, ID, row and column are plain properties that change silently.
 */
using RalmeNix.LaunchMVVM.Model;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.Paper.GetComparedQuestionResult
{
    public class Student : ModelBase
    {

        public string studentCode { get; set; }

        private string _studentName;
        public string studentName
        {
            get { return _studentName; }
            set
            {
                _studentName = value;
                RaisePropertyChanged("studentName");
            }
        }
        public string studentId { get; set; }
        public int rowNum { get; set; }
        public int columnNum { get; set; }

        /// <summary>
        /// A string, not a bool, that notifies like studentName.
        /// </summary>
        private string _isAnswer;
        public string isAnswer
        {
            get { return _isAnswer; }
            set
            {
                _isAnswer = value;
                RaisePropertyChanged("isAnswer");
            }
        }

        private bool _isChecked;
        /// <summary>
        /// 学生多选对比（座位表中标记的，将显示在弹出的座位表）
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// False by default. Like IsChecked, it raises a change on every set, even when the value
        /// is unchanged.
        /// </summary>
        private bool _hasSeat;

        public bool HasSeat
        {
            get { return _hasSeat; }
            set
            {
                _hasSeat = value;
                RaisePropertyChanged("HasSeat");
            }
        }

    }

    public class ColumnStudents : ModelBase
    {
        private int _colNum;
        /// <summary>
        /// 该列的编号
        /// </summary>
        public int ColNum
        {
            get { return _colNum; }
            set
            {
                _colNum = value;
                RaisePropertyChanged("ColNum");
            }
        }

        /// <summary>
        /// Read lazily: when the field is null, the getter creates and stores an empty collection
        /// without raising a change, so reads never return null. The setter can still store null,
        /// and the next read replaces it with a new empty collection.
        /// </summary>
        private ObservableCollection<Student> _students;
        /// <summary>
        /// 该列上的每个item
        /// </summary>
        public ObservableCollection<Student> Students
        {
            get
            {
                if (_students==null)
                {
                    _students = new ObservableCollection<Student>();
                }
                return _students;
            }
            set
            {
                _students = value;
                RaisePropertyChanged("Students");
            }
        }
    }
}
