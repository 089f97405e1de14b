/*
 * Reply to SaveAsTaskReq under the same "saveTask" portal name, returning a courseTaskId together
 * with serverResult.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Task.SaveAsTask
{
    /// <summary>
    /// 保作业响应对象
    /// </summary>
    [Portal(ProtalName = "saveTask")]
    public class SaveAsTaskResp:IRespBase
    {
        public string courseTaskId { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
