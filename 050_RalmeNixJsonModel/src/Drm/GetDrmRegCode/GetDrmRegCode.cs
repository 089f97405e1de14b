using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Drm.GetDrmRegCode
{
    /// <summary>
    /// 获取DRM激活码请求（DRM服务）
    /// </summary>
    [Portal(ProtalName = "getDrmRegCode", Module = ModuleEnum.DRM)]
    public class GetDrmRegCodeReq : IReqBase
    {
        /// <summary>
        /// 请求摘要：Base64(MD5(客户端代理 + 设备ID + 客户端密钥))
        /// </summary>
        public string reqDigest { get; set; }
    }

    /// <summary>
    /// 获取DRM激活码返回
    /// </summary>
    [Portal(ProtalName = "getDrmRegCode", Module = ModuleEnum.DRM)]
    public class GetDrmRegCodeResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 激活码
        /// </summary>
        public string RegCode { get; set; }
    }
}
