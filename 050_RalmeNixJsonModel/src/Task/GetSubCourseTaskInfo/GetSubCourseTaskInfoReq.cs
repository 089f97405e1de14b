/*
 * Request for one sub-task, identified by subCourseTaskId and scoped to the class given by
 * classId.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Task.GetSubCourseTaskInfo
{
    /// <summary>
    /// 获取子活动信息
    /// </summary>
    [Portal(ProtalName = "getSubCourseTaskInfo")]
    public class GetSubCourseTaskInfoReq : IReqBase
    {
        public string classId { get; set; }
        public string subCourseTaskId { get; set; }
    }
}
