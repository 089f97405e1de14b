using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Topic.GetTopicGroupRankList
{
    /// <summary>
    /// 获取话题分组排行
    /// </summary>
    [Portal(ProtalName = "getTopicGroupRankList")]
    public class GetTopicGroupRankListReq : IReqBase
    {
        /// <summary>
        /// 发布Id
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// 任务Id
        /// </summary>
        public string topicTaskId { get; set; }

        /// <summary>
        /// 排序字段
        /// </summary>
        public string orderField { get; set; }
    }
}
