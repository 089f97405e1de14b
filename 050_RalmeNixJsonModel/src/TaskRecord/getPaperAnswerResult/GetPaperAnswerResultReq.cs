/*
 * Request for the getPaperAnswerResult portal, identifying a publication and a class. The Portal
 * attribute also sets IsFilterJsonLog to true, and lastRequestTime is sent as caller-supplied
 * text.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult
{
    [Portal(ProtalName = "getPaperAnswerResult", IsFilterJsonLog = true)]
    public class GetPaperAnswerResultReq : IReqBase
    {
        public string publishId { get; set; }

        /// <summary>
        ///  班级ID
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 最近请求时间
        /// </summary>
        public string lastRequestTime { get; set; }
    }
}
