using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.TaskRecord.deleteTaskRecord
{
    /// <summary>
    /// 删除任务记录请求信息类
    /// </summary>
    [Portal(ProtalName = "deleteRecordOfTeachingActivity")]
    public class DeleteTaskRecordReq : IReqBase
    {
        /// <summary>
        /// 任务结果ID
        /// </summary>
        public string courseRecordId { get; set; }

        /// <summary>
        /// 任务结果类型
        /// </summary>
        public string courseRecordType { get; set; }
        
        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }
    }
}
