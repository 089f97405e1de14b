using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.TeachPlan
{
    /// <summary>
    /// 获取授课教案服务的接口
    /// </summary>
    public interface ITeachPlanServiceFactory : IServiceFactoryBase
    {
        /// <summary>
        /// 获取授课教案服务对象
        /// </summary>
        /// <returns></returns>
        ITeachPlanService GetTeachPlanService();
    }

}
