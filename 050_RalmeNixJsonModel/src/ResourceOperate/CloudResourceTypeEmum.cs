/*
 * Lists cloud resource kinds from Questions at 1 to PPTPricate at 8; no member has value 0.
 */
namespace RalmeNix.JsonModel.ResourceOperate
{
    public enum CloudResourceTypeEmum
    {
        Questions = 1,
        TestPaper,
        Media,
        TeachingMaterial,
        TeachingPlan,
        PreparationPackage,
        MicroCourseware,
        PPTPricate
    }
}
