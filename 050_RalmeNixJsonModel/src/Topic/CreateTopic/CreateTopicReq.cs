using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Topic.CreateTopic
{
    /// <summary>
    ///创建话题请求
    /// </summary>
    [Portal(ProtalName = "createTopic", IsNeedCache = true, SyncType = SyncType.Submit,
        ResoureType = InterfaceResoureType.Topic, OperateType = ResourceOperateType.Add, CachePropertyName = "topicInfo", IsContainRichText = true )]
    public class createTopicReq : IReqBase
    {
        /// <summary>
        /// 话题信息
        /// </summary>
        public TopicInfo topicInfo { get; set; }
    }
}
