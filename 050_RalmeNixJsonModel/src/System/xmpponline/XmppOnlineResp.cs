/*
 * Response for the xmpp online call: a ServerResult and two string-keyed maps.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.System.xmpponline
{
    /// <summary>
    /// Xmpp上线直接回复
    /// </summary>
    [Portal(ProtalName = "online", Module = ModuleEnum.Xmpp)]
    public class XmppOnlineResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// Keys map to ints. An absent key throws on the indexer, so TryGetValue is the safe
        /// lookup.
        /// </summary>
        public Dictionary<string, int> userMap { get; set; }

        /// <summary>
        /// Keys map to strings. The map stays null when the JSON omits it.
        /// </summary>
        public Dictionary<string, string> macMap { get; set; }
    }
}
