using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.System.xmppvalvira
{
    /// <summary>
    /// XMPP探测请求
    /// </summary>
    [Portal(ProtalName = "valvira", Module = ModuleEnum.Xmpp)]
    public class XmppValviraReq : IReqBase
    {
        /// <summary>
        /// 接收者
        /// </summary>
        public List<string> toUser { get; set; }

        /// <summary>
        /// 探视者
        /// </summary>
        public string fromUser { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string message { get; set; }
    }
}
