using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Topic.DeleteTopicSuggestReply
{
    /// <summary>
    /// 删除话题建议回复返回结果
    /// </summary>
    [Portal(ProtalName = "deleteTopicSuggestReply")]
    public class DelSuggestReplyResp : IRespBase
    {
        /// <summary>
        /// 服务结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
