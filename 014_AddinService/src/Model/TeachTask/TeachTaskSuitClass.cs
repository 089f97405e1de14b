/*
 * Describes a class that a teaching task applies to: its id, name, progress, a visibility flag,
 * whether it is a group task, and its student count. The first four keep their values in private
 * properties behind public ones that raise change notification. IsGroup and StudentNum store
 * theirs through ModelBase's GetValue and SetValue, keyed by name.
 */
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model.TeachTask
{/// <summary>
 /// 适用班级
 /// </summary>
    public class TeachTaskSuitClass : ModelBase
    {
        private string _classId { get; set; }
        /// <summary>
        /// 班级Id
        /// </summary>
        public string ClassId
        {
            get { return _classId; }
            set
            {
                _classId = value;
                RaisePropertyChanged("ClassId");
            }
        }

        private string _className { get; set; }
        /// <summary>
        /// 适用班级名称
        /// </summary>
        public string ClassName
        {
            get { return _className; }
            set
            {
                _className = value;
                RaisePropertyChanged("ClassName");
            }
        }

        /// <summary>
        /// Schedule is a string, so progress is not held as a number.
        /// </summary>
        private string _schedule;
        /// <summary>
        /// 进度
        /// </summary>
        public string Schedule
        {
            get { return _schedule; }
            set
            {
                _schedule = value;
                RaisePropertyChanged("Schedule");
            }
        }


        private bool _isVisiable { get; set; }
        /// <summary>
        /// 是不可删除
        /// </summary>
        public bool IsVisiable
        {
            get { return _isVisiable; }
            set
            {
                _isVisiable = value;
                RaisePropertyChanged("IsVisiable");
            }
        }


        /// <summary>
        /// 是否组任务
        /// </summary>
        public bool IsGroup
        {
            // The string passed to GetValue and SetValue is the storage key, so it must be the
            // same in the getter and the setter.
            get { return GetValue<bool>("IsGroup"); }
            set { SetValue("IsGroup", value); }
        }

        /// <summary>
        /// 学生数
        /// </summary>
        public int StudentNum
        {
            get { return GetValue<int>("StudentNum"); }
            set { SetValue("StudentNum", value); }
        }
    }
}
