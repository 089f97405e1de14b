/*
 * Reply listing one StudentStatus per student. StudentStatus mixes serialized status strings with
 * display state. portaitFile notifies bindings through a backing field, and LocalUserHead is kept
 * in ModelBase's keyed value store through GetValue and SetValue instead of a field.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Schoolbag.GetStudentStatus
{
    /// <summary>
    /// 获取班级学生端状态
    /// </summary>
    [Portal(ProtalName = "getStudentStatus")]
    public class GetStudentStatusResp:IRespBase
    {
         public List<StudentStatus> studentStatusList { get; set; }
         public ServerResult serverResult { get; set; }
    }

    public class StudentStatus :ModelBase
    {
        private string _portaitFile;

        public string studentStatus { get; set; }

        public string userId { get; set; }

        public string userName { get; set; }

        /**
         * 在线状态：0-学生端掉线，1-在线
         */
        public string online { get; set; }

        /**
         * 锁定状态 0，1
         */
        public string @lock { get; set; }

        /**
         * 自习状举 0，1
         */
        public string openBookStatus { get; set; }

        /// <summary>
        /// Like online and lock, these status values are strings, so callers compare text rather
        /// than numbers.
        /// </summary>
        public string broadcast { get; set; }

        public string raseOrder { get; set; }

        public string sex { get; set; }

        public string portaitFile
        {
            get { return _portaitFile; }
            set { _portaitFile = value ; RaisePropertyChanged("portaitFile"); }
        }

        /// <summary>
        /// Plain auto-property with no notification, so bindings do not see changes made after
        /// load.
        /// </summary>
        public bool NeedDownloadHead { get; set; }

        public string LocalUserHead
        {
            get { return GetValue<string>("LocalUserHead"); }
            set { SetValue("LocalUserHead", value); }
        }

        
    }

}
