/*
 * Request type with no fields, tagged as the getPaperInfo call: a cached query against the paper
 * resource. Every instance therefore serializes to the same empty body.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Paper.HomeWork
{
    #region getPaperInfo接口定义

    [Portal(ProtalName = "getPaperInfo", IsNeedCache = true, CacheType = CacheType.ResourceCache,OperateType = ResourceOperateType.Query,ResoureType = InterfaceResoureType.Paper)]
    public class GetHomeWorkListReq : IReqBase
    {
        #region 请求字段

        #endregion
    }

    #endregion
}
