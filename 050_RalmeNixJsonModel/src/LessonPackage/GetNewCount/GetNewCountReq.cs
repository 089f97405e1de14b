using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.LessonPackage.GetNewCount
{
    /// <summary>
    /// 获取备授课包新资源数请求包
    /// </summary>
    [Portal(ProtalName = "getNewCount")]
    public class GetNewCountReq: IReqBase
    {
    }
}
