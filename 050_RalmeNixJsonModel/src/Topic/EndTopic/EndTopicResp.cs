using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Topic.EndTopic
{

    /// <summary>
    ///结束话题返回结果
    /// </summary>
    [Portal(ProtalName = "endTopic")]
    public class EndTopicResp : IRespBase
    {
        /// <summary>
        /// 服务结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }

}
