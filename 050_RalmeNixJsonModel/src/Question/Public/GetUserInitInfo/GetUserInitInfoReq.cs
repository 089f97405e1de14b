/*
 * Empty request for the getUserInitInfo portal. Its attribute asks for per-user caching in the
 * default module.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.Question.Public.GetUserInitInfo
{
    [Portal(ProtalName = "getUserInitInfo", CacheType = CacheType.UserCache, IsNeedCache = true, Module = ModuleEnum.Default)]
    public class GetUserInitInfoReq:IReqBase
    {
    }
}
