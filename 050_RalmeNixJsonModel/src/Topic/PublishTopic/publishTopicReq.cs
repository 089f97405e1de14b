/*
 * Models the publishTopic request as a list of TopicClass entries. Each entry names a topic, class
 * and schedule, with time-limit, timed-release and peer-evaluation flags kept as strings. Each
 * entry also holds GroupInfo records that list RelesseResource items and Student4Group members.
 * TopicResourceList and GroupList form a separate group-to-resource shape keyed by contentNo.
 */
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Topic.PublishTopic
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;

    /// <summary>
    /// 发布课题请求
    /// </summary>
    [Portal(ProtalName = "publishTopic")]
    public class publishTopicReq : IReqBase
    {
        /// <summary>
        /// 课题班级列表
        /// </summary>
        public List<TopicClass> topicClassList { set; get; }
    }

    public class TopicResourceList
    {
        ///资源编码
        public string contentNo { set; get; }

    }
    /// <summary>
    /// Pairs a groupId with TopicResourceList entries; TopicClass does not refer to this type and
    /// uses GroupInfo instead.
    /// </summary>
    public class GroupList
    {
        public string groupId { set; get; }
        /// <summary>
        /// 小组资源列表
        /// </summary>
        public List<TopicResourceList> topicResourceList { set; get; }

    }

    public class TopicClass
    {
        /// <summary>
        /// 发布课题Id
        /// </summary>
        public string topicId { set; get; }

        /// <summary>
        /// 班级标识
        /// </summary>
        public string classId { set; get; }

        /// <summary>
        /// 排课Id
        /// </summary>
        public string scheduleId { set; get; }

        /// <summary>
        /// 发布人Id
        /// </summary>
        public string publishUser { set; get; }

        /// <summary>
        /// 状态(0不活跃,1活跃,2删除)
        /// </summary>
        public string status { set; get; }

        /// <summary>
        /// This GroupInfo is the PublishTopic type declared below, not Topic.groupInfo from
        /// TopicInfo.cs.
        /// </summary>
        public List<GroupInfo> groupList { set; get; }

        /// <summary>
        /// 是否限时  0有限时  1无限时
        /// </summary>
        public string isTimeLimit { set; get; }

        /// <summary>
        /// 完成时间
        /// </summary>
        public string finishTime { set; get; }

        /// <summary>
        /// 是否定时发布  0不定时  1定时
        /// </summary>
        public string isTimeRelease { set; get; }

        /// <summary>
        /// 发布时间
        /// </summary>
        public string timeReleaseTime { set; get; }

        /// <summary>
        /// 是否允许互评 0允许 1不允许
        /// </summary>
        public string isAllowEval { set; get; }
    }
    public class GroupInfo
    {
        public string groupId { set; get; }

        public string groupName { set; get; }

        public string taskId { set; get; }
        /// <summary>
        /// 发布类型 0全部发布,1单个发布
        /// </summary>
        public string publishType { set; get; }

        /// <summary>
        /// Each resource is only a contentId and contentType pair.
        /// </summary>
        public List<RelesseResource> resourceList { set; get; }

        /// <summary>
        /// Declared as a public field rather than a property, unlike every other member of the
        /// classes here.
        /// </summary>
        public List<Student4Group> student4GroupList;
    }

    public class Student4Group
    {
        public string studentId { set; get; }

        public string studentName { set; get; }

    }
    public class RelesseResource
    {
        public string contentId { set; get; }

        public string contentType { set; get; }
    }
}
