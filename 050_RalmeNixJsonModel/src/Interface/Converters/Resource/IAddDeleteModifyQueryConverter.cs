/*
 * Declares converters that take a cached resource and a server result and build an IRespBase
 * response, one for an add request and one for a modify request.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Interface.Converters.Resource
{
    /// <summary>
    /// 资源增，删，改，详情转换
    /// </summary>
    [Portal(ResoureType = InterfaceResoureType.Preview)]
    public interface IAddDeleteModifyQueryConverter
    {
       IRespBase AddReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult);
       IRespBase ModifyReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult);
    }
}
