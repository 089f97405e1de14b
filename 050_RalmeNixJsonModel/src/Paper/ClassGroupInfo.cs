using System;
using System.Collections.Generic;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.Paper
{
    /// <summary>
    /// Serializable. The tree runs from class to groups to students; groupList and studentList may
    /// arrive null. Flags and times are strings, as the server sends them.
    /// </summary>
    [Serializable]
    public class ClassGroupInfo
    {

        /// <summary>
        /// ID-班级ID
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 字符串-班级名称
        /// </summary>
        public string className { get; set; }

        /// <summary>
        /// ID-状态
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// ID-是否允许评价
        /// </summary>
        public string isAllowEval { get; set; }
        /// <summary>
        /// ID-是否允许重新提交(下发后,学生完成同道题)
        /// </summary>
        public string canResubmit { get; set; }
        /// <summary>
        /// ID-是否定时发布(toPublish或者finished状态下)
        /// </summary>
        public string isTimeRelease { get; set; }
        /// <summary>
        /// 时间-定时发布时间(toPublish或者finished状态下)
        /// </summary>
        public string timeReleaseTime { get; set; }
        /// <summary>
        /// ID-是否设置完成时间(toPublish或者finished状态下)
        /// </summary>
        public string isTimeLimit { get; set; }
        /// <summary>
        /// 时间-完成时间(toPublish或者finished状态下)
        /// </summary>
        public string finishTime { get; set; }
        /// <summary>
        /// Object要布置的小组ID列表
        /// </summary>
        public List<GroupInfo> groupList { get; set; }
    }

    /// <summary>
    /// One group within a class. isPublish is a string flag, not a bool.
    /// </summary>
    [Serializable]
    public class GroupInfo
    {
        /// <summary>
        /// ID-小组ID
        /// </summary>
        public string groupId { get; set; }
        /// <summary>
        /// String-名称
        /// </summary>
        public string groupName { get; set; }
        /// <summary>
        /// ID-是否发布
        /// </summary>
        public string isPublish { get; set; }

        /// <summary>
        /// Object要布置的学生Id列表
        /// </summary>
        public List<StudentInfo> studentList { get; set; }
    }


    /// <summary>
    /// One student in a group. status is kept as the server's string code.
    /// </summary>
    [Serializable]
    public class StudentInfo
    {
        /// <summary>
        /// ID-学生ID
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// String-名称
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// ID-状态
        /// </summary>
        public string status { get; set; }
    }

     
}
