/*
 * Request that saves the task board layout: per-class view state as TaskSuitClass rows, and task
 * order as CourseTaskOrder pairs whose sequenceNo is a string, unlike the int sequenceNo on the
 * task models.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Task.CommonModel;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Task.UpdateTaskView
{
    /// <summary>
    /// 更新作业看板视图
    /// </summary>
    [Portal(ProtalName = "updateTaskView")]
    public class UpdateTaskViewReq :IReqBase
    {
        public List<TaskSuitClass> classList { get; set; }
        public List<CourseTaskOrder> courseTaskList { get; set; }
    }
    public class CourseTaskOrder
    {
        public string courseTaskId { get; set; }
        public string sequenceNo { get; set; }
    }
}
