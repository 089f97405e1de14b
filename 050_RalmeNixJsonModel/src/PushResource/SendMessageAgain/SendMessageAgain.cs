/*
 * Request and response for resending a message. The request names the message by messageType and
 * messageId, and the response carries only a ServerResult, so the outcome is read from its
 * resultCode.
 */
namespace RalmeNix.JsonModel.PushResource.SendMessageAgain
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;

    [Portal(ProtalName = "sendMessageAgain")]
    public class SendMessageAgainReq : IReqBase
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public string messageType { get; set; }

        /// <summary>
        /// 消息发送id
        /// </summary>
        public string messageId { get; set; }
    }

    [Portal(ProtalName = "sendMessageAgain")]
    public class SendMessageAgainResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
