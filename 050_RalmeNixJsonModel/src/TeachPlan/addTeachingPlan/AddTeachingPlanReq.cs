using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;

namespace RalmeNix.JsonModel.TeachPlan.addTeachingPlan
{
    /// <summary>
    /// 添加教案请求对象
    /// </summary>
    [Portal(ProtalName = "addTeachingPlan")]
    public class AddTeachingPlanReq : IReqBase
    {
        /// <summary>
        /// 添加教案的基本信息
        /// 必须
        /// </summary>
        public TeachingPlanInfo teachingPlan { get; set; }


        /// <summary>
        /// 基于自定义模板创建
        /// </summary>
        public string modifyByTemplate { get; set; }
    }
}
