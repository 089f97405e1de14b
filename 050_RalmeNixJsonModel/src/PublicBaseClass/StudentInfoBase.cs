/*
 * Student identity with client-only flags: IsChecked starts false, IsEnable starts true and
 * GroupId starts null. All three are skipped by JSON and notify bindings on change, while
 * studentId and studentName are plain auto-properties.
 */
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System;

namespace RalmeNix.JsonModel.PublicBaseClass
{
    [Serializable]
    public class StudentInfoBase : ModelBase
    {
        public string studentId { get; set; }
        public string studentName { get; set; }
        private bool _isChecked;
        [JsonIgnore]
        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; RaisePropertyChanged("IsChecked"); }
        }

        bool _isEnable = true;
        [JsonIgnore]
        public bool IsEnable
        {
            get { return _isEnable; }
            set { _isEnable = value; RaisePropertyChanged("IsEnable"); }
        }

        /// <summary>
        /// Private backing field for GroupId; it is not serialized, and GroupId itself is marked
        /// JsonIgnore as well.
        /// </summary>
        string groupId;
        /// <summary>
        /// 仅在计分进程中，用于区分学生属于分组还是班级
        /// </summary>
        [JsonIgnore]
        public string GroupId
        {
            get { return groupId; }
            set { groupId = value; RaisePropertyChanged("GroupId"); }
        }
    }

   

    public class ResourceBase
    {

    }
}
