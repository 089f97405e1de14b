using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.System.xmpponline
{
    /// <summary>
    /// xmpp上线直接请求
    /// </summary>
    [Portal(ProtalName = "online", Module = ModuleEnum.Xmpp)]
    public class XmppOnlineReq : IReqBase
    {
        /// <summary>
        /// 用户ID列表
        /// </summary>
        public List<string> userIdList { get; set; }
    }
}
