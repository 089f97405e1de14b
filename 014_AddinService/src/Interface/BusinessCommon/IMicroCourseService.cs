/*
 * Declares snapshot building from a student result or a picture, and chart data built from a task
 * result.
 */
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.MicroCurriculum;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.UIResources.Models;

namespace AddinService.Interface.BusinessCommon
{
    /// <summary>
    /// 微课服务
    /// </summary>
    public interface IMicroCourseService
    {
        object CreaterSnapShot(TaskResultStuInfo stuInfo, bool bTeachMode = false);

        ObservableCollection<AiChartItemData> CreateChartData(string chartSelectedItemId, ResultTask taskResult);

        /// <summary>
        /// Overload taking a PictureInfo; both overloads return object, so callers cast the result.
        /// </summary>
        object CreaterSnapShot(PictureInfo stuInfo, bool bTeachMode = false);
    }
}
