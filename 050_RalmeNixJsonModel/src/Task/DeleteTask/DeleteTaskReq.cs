/*
 * Request that names, by courseTaskId, the single task to delete; the reply carries only
 * serverResult.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Task.DeleteTask
{
    /// <summary>
    ///删除作业
    /// </summary>
    [Portal(ProtalName = "deleteTask")]
    public class DeleteTaskReq:IReqBase
    {
        public string courseTaskId { get; set; }

    }
}
