/*
 * Contract for task view models carrying a TaskNavigation and a LessonPackageInfo, which can be
 * set directly or passed together to InitData.
 */
using AddinService.Interface.BusinessFramework;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;

namespace RalmeNix.Lesson.Interface
{
    public interface ITaskInfoVmBase
    {
        TaskNavigation NavigationInfo { get; set; }
        LessonPackageInfo LessonPackageInfo { get; set; }
        void InitData(LessonPackageInfo lessonPackage, TaskNavigation navigationInfo);
    }
}
