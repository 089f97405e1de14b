/*
 * Request body for publishMindMap: one mindmapId and a PublishClass entry per target class. Each
 * entry carries its own timing and resubmit settings, so classes in one request can get different
 * deadlines or release times.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.MindMap.publishMindMap
{
    [Portal(ProtalName = "publishMindMap")]
    public class PublishMindMapReq : IReqBase
    {
        public string mindmapId { get; set; }
        public List<PublishClass> publishClassList { get; set; }
    }
    /// <summary>
    /// All flags and times are strings as sent. groupIdList and studentIdList hold the selected
    /// group and student ids and stay null unless assigned.
    /// </summary>
    public class PublishClass
    {
        public string classId { get; set; }
        public string sujectId { get; set; }
        /// <summary>
        /// 教师主键
        /// </summary>
        public string creatorId { get; set; }
        /// <summary>
        /// 活动主键
        /// </summary>
        public string activityId { get; set; }
        /// <summary>
        /// 能否重新提交
        /// </summary>
        public string canResubmit { get; set; }
        /// <summary>
        /// 是否限时作答
        /// </summary>
        public string isTimeLimit { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string finishTime { get; set; }
        /// <summary>
        /// 是否限时发布
        /// </summary>
        public string isTimeRelease { get; set; }
        /// <summary>
        /// 何时发布
        /// </summary>
        public string timeReleaseTime { get; set; }

        /// <summary>
        /// 选中的分组主键
        /// </summary>
        public List<string> groupIdList { get; set; }

        /// <summary>
        /// 选中的学生主键
        /// </summary>
        public List<string> studentIdList { get; set; }

    }
}
