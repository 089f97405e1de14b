using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Paper.GetAutoGropResult
{
    /// <summary>
    /// Grouping result listing the students in each band.
    /// </summary>
    [Portal(ProtalName = "getAutoGropResult")]
    public class GetAutoGropResultResp:IRespBase
    {
        public GroupRecord groupRecord { get; set; }

        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// Same shape as GetAutoGroup's GroupRecord but with plain Lists and student lists. Here
    /// autoGroupId equals publishId.
    /// </summary>
    public class GroupRecord
    {
        /// <summary>
        /// 任务课程ID =publishId
        /// </summary>
        public string autoGroupId { get; set; }
        /// <summary>
        /// 分组名称
        /// </summary>
        public string autoGroupName { get; set; }
        /// <summary>
        /// 分组创建日期
        /// </summary>
        public string createTime { get; set; }
        /// <summary>
        /// 是否已经使用了分组，0：未使用，1：已使用
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 老师ID
        /// </summary>
        public string teacherId { get; set; }
        /// <summary>
        /// 试卷ID
        /// </summary>
        public string resourceCode { get; set; }
        /// <summary>
        /// 请求的资源类型
        ///textbookCourse:课本，
        ///paper:试卷
        /// </summary>
        public string resourceType { get; set; }

        /// <summary>
        /// 小组列表
        /// </summary>
        public List<SettingInfo> settingList { get; set; }
    }

    public class SettingInfo
    {
        /// <summary>
        /// 分组ID（生成分组输入的分组ID，根据这个ID去查询某个分组的学生情况）
        /// </summary>
        public string settingId { get; set; }

        /// <summary>
        /// 分组名称
        /// </summary>
        public string settingName { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public int orderNo { get; set; }

        /// <summary>
        /// 分组创建日期
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 最低分
        /// </summary>
        public int minScore { get; set; }

        /// <summary>
        /// 最高分
        /// </summary>
        public int maxScore { get; set; }

        /// <summary>
        /// 学生列表
        /// </summary>
        public List<studentInfo> studentList { get; set; }


    }

    /// <summary>
    /// Lower-case class name; it holds only an id and a display name.
    /// </summary>
    public  class studentInfo
    {
        /// <summary>
        /// 学生id
        /// </summary>
        public string studentId { get; set; }

        /// <summary>
        /// 学生名称
        /// </summary>
        public string studentName { get; set; }

    }
}
