/*
 * Wraps a single student id in a bindable model whose setter raises "StudentId" on every
 * assignment.
 */
using AddinService.Enum.TeachTask;
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model.TeachTask
{
    /// <summary>
    /// 教学任务适用班级学生信息类。
    /// </summary>
    public class TeachTaskApplicableStudentInfo : ModelBase
    {
        private string _studentId;

        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentId
        {
            set
            {
                _studentId = value;
                this.RaisePropertyChanged("StudentId");
            }
            get { return _studentId; }
        }
    }
}
