/*
 * Request for a sub-task's group setup, identified by both courseTaskId and subCourseTaskId, with
 * secondActivityType passed as a string.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Task.GetSubTaskGroupInfo
{
    /// <summary>
    /// 获取子任务分组信息
    /// </summary>
    [Portal(ProtalName = "getSubTaskGroupInfo")]
    public class GetSubTaskGroupInfoReq : IReqBase
    {
        public string courseTaskId { get; set; }
        public string subCourseTaskId { get; set; }
        /// <summary>
        /// 作业二级活动类型，可从作业类型列表接口获取
        /// </summary>
        public string secondActivityType { get; set; }
    }
}
