/*
 * Reply for modifyTeachingPlan, returning a teachingPlanId together with the server result status.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan
{
    [Portal(ProtalName = "modifyTeachingPlan")]
    public class ModifyTeachingPlanResp : IRespBase
    {
        public string teachingPlanId { get; set; }

        public ServerResult serverResult { get; set; }
    }
}
