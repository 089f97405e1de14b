using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
namespace RalmeNix.JsonModel.System
{
    /// <summary>
    /// 获取绿色软件请求
    /// </summary>
    [Portal(ProtalName = "getGreenSoftList", IsNeedCache = true, CacheType = CacheType.UserCache)]
    public class GetGreenSoftListReq : IReqBase
    {
    }
}
