/*
 * Reply to AddOrUpdateTaskReq carrying the resulting courseTaskId and a string status alongside
 * the usual serverResult.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Task.AddTask
{
    [Portal(ProtalName = "addOrUpdateTask")]
    public class AddOrUpdateTaskResp:IRespBase
    {
        public string courseTaskId { get; set; }
        public string status { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
