namespace RalmeNix.JsonModel.Topic.ModifyTopic
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Enum;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;

    /// <summary>
    /// 修改课题请求
    /// </summary>
    [Portal(ProtalName = "modifyTopic", IsNeedCache = true, SyncType = SyncType.Submit, ResoureType = InterfaceResoureType.Topic, OperateType = ResourceOperateType.Modify,CachePropertyName="topicInfo",IsContainRichText = true)]
    public class modifyTopicReq : IReqBase
    {
        /// <summary>
        /// 课题信息
        /// </summary>
        public TopicInfo topicInfo { set; get; }
    }
}
