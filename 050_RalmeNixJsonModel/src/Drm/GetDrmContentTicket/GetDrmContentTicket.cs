using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Drm.GetDrmContentTicket
{
    /// <summary>
    /// 获取DRM内容许可证请求（DRM服务）
    /// </summary>
    [Portal(ProtalName = "getDrmContentTicket", Module = ModuleEnum.DRM)]
    public class GetDrmContentTicketReq : IReqBase
    {
        /// <summary>
        /// 请求类型
        /// </summary>
        public string requesttype { get; set; }
        /// <summary>
        /// 随机数
        /// </summary>
        public string nonce { get; set; }
        /// <summary>
        /// 内容编号
        /// </summary>
        public string contentKey { get; set; }
        /// <summary>
        /// 请求摘要
        /// </summary>
        public string reqDigest { get; set; }
    }

    /// <summary>
    /// 获取DRM内容许可证返回
    /// </summary>
    [Portal(ProtalName = "getDrmContentTicket", Module = ModuleEnum.DRM)]
    public class GetDrmContentTicketResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 加密的内容许可证，逗号分隔的有符号字节值
        /// </summary>
        public string ContentTicket { get; set; }
    }
}
