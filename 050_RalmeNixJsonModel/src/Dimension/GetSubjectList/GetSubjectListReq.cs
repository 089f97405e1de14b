using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Dimension.GetSubjectList
{
    /// <summary>
    /// 获取所有学段及其科目请求；字典数据，按服务器缓存
    /// </summary>
    [Portal(ProtalName = "getSubjectList", IsNeedCache = true, CacheType = CacheType.ServerCache)]
    public class GetSubjectListReq : IReqBase
    {
    }
}
