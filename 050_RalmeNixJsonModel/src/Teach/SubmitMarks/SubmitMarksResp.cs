/*
 * Reply for submitMarks, returning an annotation id together with the server result status.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Teach.SubmitMarks
{
    [Portal(ProtalName = "submitMarks")]
    public class SubmitMarksResp : IRespBase
    {
        /// <summary>
        /// 批注ID
        /// </summary>
        public string markid { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
