/*
 * Returns the user's plan list as a control and opens the plan view under an owner window, from
 * either a lesson package or a plan, editable or not.
 */
using RalmeNix.Core.Interface.Addin;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.TeachPlan.getMyTeachingPlanList;
using System.Windows.Controls;

namespace AddinService.Interface.TeachPlan
{
    public interface ITeachPlanService : IServiceFactoryBase
    {
        UserControl GetMyPlanListView();
        void OpenTeachPlanView(System.Windows.Window owner, LessonPackageInfo lessonPackageInfo, bool bIsEditModel);
        void OpenTeachPlanView(System.Windows.Window owner, TeachingPlan teachingPlan, bool bIsEditModel);
    }

}
