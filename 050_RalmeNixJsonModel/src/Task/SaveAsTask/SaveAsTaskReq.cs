/*
 * Request that copies the task given by courseTaskId under a new taskTitle; its portal name is
 * "saveTask", not a name matching the class.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Task.SaveAsTask
{
    /// <summary>
    /// 另存为作业
    /// </summary>
    [Portal(ProtalName = "saveTask")]
    public class SaveAsTaskReq:IReqBase
    {
        public string courseTaskId { get; set; }
        /// <summary>
        /// 另存副本
        /// </summary>
        public string taskTitle { get; set; }
    }
}
