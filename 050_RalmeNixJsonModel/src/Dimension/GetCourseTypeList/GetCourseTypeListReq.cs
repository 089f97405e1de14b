using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Dimension.GetCourseTypeList
{
    /// <summary>
    /// 获取课程类型列表请求；字典数据，按服务器缓存
    /// </summary>
    [Portal(ProtalName = "getCourseTypeList", IsNeedCache = true, CacheType = CacheType.ServerCache)]
    public class GetCourseTypeListReq : IReqBase
    {
    }
}
