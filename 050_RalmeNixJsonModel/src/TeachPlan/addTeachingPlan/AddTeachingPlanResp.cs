using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.TeachPlan.addTeachingPlan
{
    /// <summary>
    /// 添加教案响应对象
    /// </summary>
    [Portal(ProtalName = "addTeachingPlan")]
    public class AddTeachingPlanResp : IRespBase
    {
        /// <summary>
        /// 教案Id
        /// </summary>
        public string teachingPlanId { get; set; }

        /// <summary>
        /// 服务器响应的基本信息
        /// 包含
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
