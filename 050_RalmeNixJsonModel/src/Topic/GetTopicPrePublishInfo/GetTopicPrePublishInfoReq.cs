using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using static MelroRex.LaunchUtils.StringUtils;

namespace RalmeNix.JsonModel.Topic.GetTopicPrePublishInfo
{
    /// <summary>
    /// 获取已经保存的话题发布信息请求
    /// </summary>
    [Portal(ProtalName = "getTopicPrePublishInfo")]
    public class GetTopicPrePublishInfoReq : IReqBase
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 话题ID
        /// </summary>
        public string topicId { get; set; }

        /// <summary>
        /// 教师Id
        /// </summary>
        public string teacherId { get; set; }
    }
}
