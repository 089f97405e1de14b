using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.System.getVncInfo
{
    /// <summary>
    /// 获取Vnc连接信息请求类
    /// </summary>
    [Portal(ProtalName = "getVncInfo")]
    public class GetVncInfoReq : IReqBase
    {
    }
}
