/*
 * Models the getTopicSuggestNum request, whose Portal attribute also sets IsFilterJsonLog; it
 * scopes the query by publishId and topicTaskId.
 */
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Topic.GetTopicSuggestNum
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;

    /// <summary>
    /// 获取建议扩展信息请求
    /// </summary>
    [Portal(ProtalName = "getTopicSuggestNum", IsFilterJsonLog = true)]
    public class GetTopicSuggestNumReq : IReqBase
    {
        /// <summary>
        /// 发布课题Id
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// 环节Id
        /// </summary>
        public string topicTaskId { get; set; }

        /// <summary>
        /// User id filter. Unlike GetTopicSuggestListReq, there is no group list, start or count.
        /// </summary>
        public List<string> userIdList { get; set; }
    }
}
