using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Task.PublishTask
{
    /// <summary>
    /// 发布作业接口请求对象
    /// </summary>
    [Portal(ProtalName = "publishTask")]
    public class PublishTaskReq:IReqBase
    {
        /// <summary>
        /// 课时ID
        /// </summary>
        public string courseHourId { get; set; }
        /// <summary>
        /// 作业ID
        /// </summary>
        public string courseTaskId { set; get; }
    }
}
