/*
 * Reply returning the task in its read shape, CourseTaskInfoQuery, whose sub-tasks are
 * subTaskQuery items and whose IsNewTask stays false after deserialization.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Task.CommonModel;

namespace RalmeNix.JsonModel.Task.GetTaskInfo
{
    /// <summary>
    /// 获取作业基本信息
    /// </summary>
    [Portal(ProtalName = "getTaskInfo")]
    public class GetTaskInfoResp:IRespBase
    {
        public CourseTaskInfoQuery courseTask { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
