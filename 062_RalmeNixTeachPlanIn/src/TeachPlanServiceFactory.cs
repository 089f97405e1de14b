/*
 * Returns a new TeachPlanService on every request; AddIn registers this factory.
 */
using AddinService.Interface.TeachPlan;

namespace RalmeNix.TeachPlanIn
{
    public class TeachPlanServiceFactory : ITeachPlanServiceFactory
    {
        public ITeachPlanService GetTeachPlanService()
        {
            return new Service.TeachPlanService();
        }
    }
}
