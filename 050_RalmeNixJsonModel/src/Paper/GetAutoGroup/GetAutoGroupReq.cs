/*
 * Request for getAutoGroup, naming the resource by code and type together with its publishId.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Paper.GetAutoGroup
{
    [Portal(ProtalName = "getAutoGroup")]
    public class GetAutoGroupReq:IReqBase
    {
        public string resourceCode { get; set; }

        public string resourceType { get; set; }

        public string publishId { get; set; }
    }
}
