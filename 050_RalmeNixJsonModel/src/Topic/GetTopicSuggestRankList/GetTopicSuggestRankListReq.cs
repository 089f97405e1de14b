using System;

namespace RalmeNix.JsonModel.Topic.GetTopicSuggestRankList
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;

    /// <summary>
    /// 获取建议排行榜请求
    /// </summary>
    [Portal(ProtalName = "getTopicSuggestRankList")]
    public class GetTopicSuggestRankListReq : IReqBase
    {
        /// <summary>
        /// 发布课题Id
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// 小组Id
        /// </summary>
        public string groupId { get; set; }

        /// <summary>
        /// 环节Id
        /// </summary>
        public String topicTaskId { get; set; }

        /// <summary>
        /// 起始行号
        /// </summary>
        public int start { get; set; }

        /// <summary>
        /// 行数
        /// 默认参数：20
        /// </summary>
        public int count { get; set; }
    }
}
