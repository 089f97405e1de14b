using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.System.xmppsavemac
{
    /// <summary>
    /// XMPP上报MAC地址结果
    /// </summary>
    [Portal(ProtalName = "savemac", Module = ModuleEnum.Xmpp)]
    public class XmppSaveMacResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
