using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.System.getXmppInfo
{
    /// <summary>
    /// 获取XMPP连接信息请求信息类
    /// </summary>
    [Portal(ProtalName = "getXmppInfo")]
    public class GetXmppInfoReq : IReqBase
    {
    }
}
