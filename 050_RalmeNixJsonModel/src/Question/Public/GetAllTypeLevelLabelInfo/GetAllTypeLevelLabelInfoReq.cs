/*
 * Request with no parameters for the QueryTypeLevelInfo portal. Its attribute marks the result for
 * server-side caching in the default module.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.Question.Public.GetAllTypeLevelLabelInfo
{
    [Portal(ProtalName = "QueryTypeLevelInfo", CacheType = CacheType.ServerCache, IsNeedCache = true, Module = ModuleEnum.Default)]
    public class GetAllTypeLevelLabelInfoReq : IReqBase
    {
    }
}
