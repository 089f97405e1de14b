using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.TeachPlan.deleteTeachingPlan
{
    /// <summary>
    /// 删除教案接口请求对象
    /// </summary>
    [Portal(ProtalName = "deleteTeachingPlan")]
    public class DeleteTeachingPlanReq : IReqBase
    {
        /// <summary>
        /// 教案Id
        /// 必选
        /// </summary>
        public string teachingPlanId { get; set; }
    }
}
