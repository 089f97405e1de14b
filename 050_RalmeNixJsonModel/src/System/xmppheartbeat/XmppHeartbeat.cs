using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.System.xmppheartbeat
{
    /// <summary>
    /// xmpp心跳请求（XMPP服务的HTTP接口，与 online/receipt/savemac/valvira 同级）；no code sends it yet
    /// </summary>
    [Portal(ProtalName = "xmppheartbeat", Module = ModuleEnum.Xmpp)]
    public class XmppHeartbeatReq : IReqBase
    {
    }

    /// <summary>
    /// xmpp心跳返回
    /// </summary>
    [Portal(ProtalName = "xmppheartbeat", Module = ModuleEnum.Xmpp)]
    public class XmppHeartbeatResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
