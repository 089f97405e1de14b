/*
 * Reply to DeleteTeachingPlanReq under the same portal name; serverResult is its only field, so
 * nothing about the deleted plan comes back.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.TeachPlan.deleteTeachingPlan
{
    /// <summary>
    /// 删除教案接口响应对象
    /// </summary>
    [Portal(ProtalName = "deleteTeachingPlan")]
    public class DeleteTeachingPlanResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
