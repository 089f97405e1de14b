/*
 * Reply returning the sub-task in its read shape, subTaskQuery, so its classList holds
 * TaskQueryClass entries rather than save-shape ones.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Task.CommonModel;

namespace RalmeNix.JsonModel.Task.GetSubCourseTaskInfo
{
    /// <summary>
    /// 获取子活动信息
    /// </summary>
    [Portal(ProtalName = "getSubCourseTaskInfo")]
    public class GetSubCourseTaskInfoResp : IRespBase
    {
        public subTaskQuery subCourseTask { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
