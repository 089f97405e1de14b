/*
 * Request for one task's basic information by courseTaskId; the reply is GetTaskInfoResp.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Task.GetTaskInfo
{
    /// <summary>
    /// 获取作业基本信息
    /// </summary>
    [Portal(ProtalName = "getTaskInfo")]
    public class GetTaskInfoReq:IReqBase
    {
        public string courseTaskId { get; set; }
    }
}
