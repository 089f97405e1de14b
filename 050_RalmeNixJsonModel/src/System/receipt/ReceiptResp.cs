using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.System.receipt
{
    /// <summary>
    /// 上报消息收到回执结果
    /// </summary>
    [Portal(ProtalName = "receipt", Module = ModuleEnum.Xmpp)]
    public class ReceiptResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
