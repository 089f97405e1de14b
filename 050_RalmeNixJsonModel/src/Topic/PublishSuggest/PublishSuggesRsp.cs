/*
 * Models the publishSuggest response: the suggestion id as a string plus the ServerResult, under
 * the same Portal name as PublishSuggestReq.
 */
namespace RalmeNix.JsonModel.Topic.PublishSuggest
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;
    using RalmeNix.LaunchMVVM;
    using RalmeNix.LaunchMVVM.ViewModel;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// 发布建议响应
    /// </summary>
    [Portal(ProtalName = "publishSuggest")]
    public class PublishSuggesRsp : IRespBase
    {

        /// <summary>
        /// 建议ID
        /// </summary>
        public string suggestId { set; get; }

        public ServerResult serverResult { set; get; }
    }
}
