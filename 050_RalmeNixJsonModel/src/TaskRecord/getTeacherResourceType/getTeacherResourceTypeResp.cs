/*
 * Carries one evaluateType string and the shared serverResult, under the same Portal name as
 * getTeacherResourceTypeReq.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.TaskRecord.getTeacherResourceType
{
    /// <summary>
    /// Response of the getTeacherResourceType portal.
    /// </summary>
    [Portal(ProtalName = "getTeacherResourceType")]
    public class getTeacherResourceTypeResp : IRespBase
    {
        /// <summary>
        /// evaluateType is passed through as raw text; no set of values is enforced here.
        /// </summary>
        public string evaluateType { get; set; }

        /// <summary>
        /// 响应结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
