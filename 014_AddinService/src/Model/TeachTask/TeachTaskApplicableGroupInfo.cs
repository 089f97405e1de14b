/*
 * Describes one applicable group under a class, with its id and name plus the students and
 * resources assigned to it. Both lists are created empty on first read, so callers never get null.
 */
using System.Collections.Generic;
using AddinService.Enum.TeachTask;
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model.TeachTask
{
    /// <summary>
    /// 教学任务适用对象组信息类。
    /// </summary>
    public class TeachTaskApplicableGroupInfo : ModelBase
    {
        private string _groupId;
        private string _groupName;
        private List<TeachTaskApplicableStudentInfo> _studentInfos;
        private List<TeachTaskApplicableResourceInfo> _resourceInfos;

        public string GroupId
        {
            set
            {
                _groupId = value;
                this.RaisePropertyChanged("GroupId");
            }
            get { return _groupId; }
        }

        public string GroupName
        {
            set
            {
                _groupName = value;
                this.RaisePropertyChanged("GroupName");
            }
            get { return _groupName; }
        }

        /// <summary>
        /// 课题任务学生信息集合（保留）
        /// </summary>
        public List<TeachTaskApplicableStudentInfo> StudentInfos
        {
            set
            {
                // These are List<T>, not observable collections. Adding or removing items raises
                // nothing; only replacing the whole list raises a notification.
                _studentInfos = value;
                this.RaisePropertyChanged("StudentInfos");
            }
            get { return _studentInfos ?? (_studentInfos = new List<TeachTaskApplicableStudentInfo>()); }
        }

        /// <summary>
        /// 资源组下的资源集合
        /// </summary>
        public List<TeachTaskApplicableResourceInfo> ResourceInfos
        {
            set
            {
                _resourceInfos = value;
                this.RaisePropertyChanged("ResourceInfos");
            }
            get { return _resourceInfos ?? (_resourceInfos = new List<TeachTaskApplicableResourceInfo>()); }
        }

        public TeachTaskApplicableGroupInfo()
        {
        }
    }
}
