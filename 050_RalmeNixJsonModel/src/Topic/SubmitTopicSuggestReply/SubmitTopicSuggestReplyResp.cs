/*
 * Models the submitTopicSuggestReply response: the new reply id as a string with the ServerResult.
 * Content, type and evaluation item exist only on the request side.
 */
namespace RalmeNix.JsonModel.Topic.SubmitTopicSuggestReply
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;
    using RalmeNix.LaunchMVVM;
    using RalmeNix.LaunchMVVM.ViewModel;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// 提交课题建议回复响应
    /// </summary>
    [Portal(ProtalName = "submitTopicSuggestReply")]
    public class SubmitTopicSuggestReplyResp : IRespBase
    {

        /// <summary>
        /// 回复Id
        /// </summary>
        public string replyId { set; get; }

        public ServerResult serverResult { set; get; }

    }
}
