using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Topic.EndTopic
{
    /// <summary>
    ///结束话题请求
    /// </summary>
    [Portal(ProtalName = "endTopic")]
    public class EndTopicReq : IReqBase
    {
        /// <summary>
        /// 发布话题
        /// </summary>
        public string publishId { get; set; }
    }
}
