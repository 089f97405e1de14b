/*
 * Request for getAutoGropResult, spelled so in ProtalName, keyed by publishId and resource type.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Paper.GetAutoGropResult
{
    [Portal(ProtalName = "getAutoGropResult")]
    public class GetAutoGropResultReq:IReqBase
    {
        public string publishId { get; set; }

        public string resourceType { get; set; }
    }
}
