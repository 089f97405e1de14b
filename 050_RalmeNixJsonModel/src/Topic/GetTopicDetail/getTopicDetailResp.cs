using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Topic.GetTopicDetail
{
    /// <summary>
    /// 话题详情信息
    /// </summary>
    [Portal(ProtalName = "getTopicDetail", IsNeedCache = true, IsContainRichText = true, CacheType = CacheType.ResourceCache, CachePropertyName = "topicInfo")]
    public class getTopicDetailResp : IRespBase
    {
        /// <summary>
        /// 接口返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 话题详情
        /// </summary>
        public TopicInfo topicInfo { get; set; }
    }
}
