using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Other.GetCurrentTime
{
    /// <summary>
    /// 获取当前服务器时间
    /// </summary>
    [Portal(ProtalName ="getCurrentTime", Module = ModuleEnum.Default, IsFilterWhenPreviewTeach = false)]
    public class GetCurrentTimeReq: IReqBase
    {
    }
}
