/*
 * Reply to PublishTaskReq under the same portal name; serverResult is its only field.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Task.PublishTask
{
    /// <summary>
    /// 发布作业接口响应对象
    /// </summary>
    [Portal(ProtalName = "publishTask")]
    public class PublishTaskResp:IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
