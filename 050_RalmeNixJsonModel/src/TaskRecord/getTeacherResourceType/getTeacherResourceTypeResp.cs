using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.TaskRecord.getTeacherResourceType
{
    /// <summary>
    /// This response is bound to the getRecordOfTeachingActivity portal name, not
    /// getTeacherResourceType.
    /// </summary>
    [Portal(ProtalName = "getRecordOfTeachingActivity")]
    public class getTeacherResourceTypeResp : IRespBase
    {
        public string evaluateType { get; set; }

        /// <summary>
        /// 响应结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
