/*
 * Supplies details for prepare-lesson resources. The two ResourceContract attributes mark the
 * class for both the student-finish and the teacher-preparation show types. GetResourceInfo looks
 * the detail up by the resource's Id through PrepareLessonViewModeHelp and passes along the
 * resource's IsSynced flag.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.PrepareLesson.FunctionClass
{
    /// <summary>
    /// 备课资源详情类
    /// </summary>
    [ResourceContract(TypeHot = HotType.PrepareLesson, ShowType = ResourceShowType.StudentFinish)]
    [ResourceContract(TypeHot = HotType.PrepareLesson, ShowType = ResourceShowType.TeacherPreparation)]
    internal class ResourcePrepareLessonDetail : IResourceDetails
    {
        #region 函数

        /// <summary>
        /// 根据资源信息获取相应的资源详情
        /// </summary>
        /// <param name="resourceInfo">资源信息</param>
        /// <param name="resp">资源详情</param>
        /// <param name="errorMessage">服务器相应错误信息</param>
        /// <returns>处理成功返回true，否则返回false</returns>
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            // resourceInfo must not be null. Success is judged only by a non-null response, and
            // errorMessage carries whatever the helper set.
            resp = PrepareLessonViewModeHelp.GetPrepareLessonDetail(resourceInfo.Id, out errorMessage, resourceInfo.IsSynced);
            return resp != null ? true : false;
        }

        #endregion
    }
}
