using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.System.xmppvalvira
{
    /// <summary>
    /// XMPP探测结果
    /// </summary>
    [Portal(ProtalName = "valvira", Module = ModuleEnum.Xmpp)]
    public class XmppValviraResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
