/*
 * Reply to DeleteTaskReq under the same portal name; serverResult is its only field, so it returns
 * no data about the deleted task.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Task.DeleteTask
{
    /// <summary>
    /// 删除作业
    /// </summary>
    [Portal(ProtalName = "deleteTask")]
    public class DeleteTaskResp:IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
