using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.System.receipt
{
    /// <summary>
    /// 上报消息收到回执请求
    /// </summary>
    [Portal(ProtalName = "receipt", Module = ModuleEnum.Xmpp)]
    public class ReceiptReq : IReqBase
    {
        /// <summary>
        /// 消息ID
        /// </summary>
        public string messageId { get; set; }

        /// <summary>
        /// 电脑反馈时间
        /// </summary>
        public string messageReceiptDate { get; set; }
    }
}
