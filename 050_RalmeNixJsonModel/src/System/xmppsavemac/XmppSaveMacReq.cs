using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.System.xmppsavemac
{
    /// <summary>
    /// XMPP上报MAC地址请求
    /// </summary>
    [Portal(ProtalName = "savemac", Module = ModuleEnum.Xmpp)]
    public class XmppSaveMacReq : IReqBase
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// MAC地址
        /// </summary>
        public string mac { get; set; }
    }
}
