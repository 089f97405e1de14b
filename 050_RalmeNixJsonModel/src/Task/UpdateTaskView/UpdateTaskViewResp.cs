/*
 * Reply to UpdateTaskViewReq under the same portal name; serverResult is its only field.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Task.UpdateTaskView
{
    /// <summary>
    /// 更新作业看板视图
    /// </summary>
    [Portal(ProtalName = "updateTaskView")]
    public class UpdateTaskViewResp:IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
