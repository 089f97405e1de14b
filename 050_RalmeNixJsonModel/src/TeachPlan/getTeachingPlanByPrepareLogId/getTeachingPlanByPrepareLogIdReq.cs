/*
 * Request for getTeachingPlanByPrepareLogId, naming a prepare log id plus the teachingPlanSet and
 * isQueryTemplate options, all sent as strings.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.TeachPlan.getTeachingPlanByPrepareLogId
{
    [Portal(ProtalName = "getTeachingPlanByPrepareLogId")]
    public class GetTeachingPlanByPrepareLogIdReq : IReqBase
    {
        public string preparelogId { get; set; }
        public string teachingPlanSet { get; set; }
        public string isQueryTemplate { get; set; }
    }
}
