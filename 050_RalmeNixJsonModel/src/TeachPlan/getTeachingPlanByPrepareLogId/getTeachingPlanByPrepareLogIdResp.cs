/*
 * Reply for getTeachingPlanByPrepareLogId, returning one plan as TeachingPlanInfo, the same type
 * the modifyTeachingPlan request sends, together with the status block.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;

namespace RalmeNix.JsonModel.TeachPlan.getTeachingPlanByPrepareLogId
{
    [Portal(ProtalName = "getTeachingPlanByPrepareLogId")]
    public class GetTeachingPlanByPrepareLogIdResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
        public TeachingPlanInfo teachingPlan { get; set; }

    }
}
