/*
 * Models the publishTopic response. It carries only the ServerResult, so no ids for the published
 * topic classes come back in this model.
 */
namespace RalmeNix.JsonModel.Topic.PublishTopic
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;
    using RalmeNix.LaunchMVVM;
    using RalmeNix.LaunchMVVM.ViewModel;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// 发布课题响应
    /// </summary>
    [Portal(ProtalName = "publishTopic")]
    public class publishTopicResp : IRespBase
    {
        public ServerResult serverResult { set; get; }
    }
}
