using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Topic.GetTopicReceiveList
{
    /// <summary>
    /// 获取话题接收信息请求
    /// </summary>
    [Portal(ProtalName = "getTopicReceiveList")]
    public class GetTopicReceiveListReq : IReqBase
    {
        /// <summary>
        /// 发布Id
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// 发布任务主键
        /// </summary>
        public string topicTaskId { get; set; }
    }
}
