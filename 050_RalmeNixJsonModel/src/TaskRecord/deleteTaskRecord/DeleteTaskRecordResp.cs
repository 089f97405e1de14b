using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.TaskRecord.deleteTaskRecord
{
    /// <summary>
    /// 删除任务记录返回信息类
    /// </summary>
    [Portal(ProtalName = "deleteRecordOfTeachingActivity")]
    public class DeleteTaskRecordResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
