/*
 * Defines the request and response bodies for modifyMessageStatus. The request identifies one
 * message and a user account, and the response returns only a ServerResult. The response type ends
 * in Rsp rather than Resp.
 */
namespace RalmeNix.JsonModel.Message.ModifyMessageStatus
{
    #region 请求
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;

    [Portal(ProtalName = "modifyMessageStatus")]
    public class ModifyMessageStatusReq : IReqBase
    {
        /// <summary>
        /// 消息ID
        /// </summary>
        public string messageId { get; set; }
        /// <summary>
        /// 用户账号
        /// </summary>
        public string userAccount { get; set; }

    }
    #endregion

    #region 响应
    [Portal(ProtalName = "modifyMessageStatus")]
    public class ModifyMessageStatusRsp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
    #endregion
}
