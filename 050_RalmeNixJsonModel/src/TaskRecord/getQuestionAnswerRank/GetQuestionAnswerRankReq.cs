/*
 * Request for the getQuestionAnswerRank portal, giving a type, a publication, a class and a
 * content type as strings, with IsFilterJsonLog set.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.TaskRecord.getQuestionAnswerRank
{
    [Portal(ProtalName = "getQuestionAnswerRank", IsFilterJsonLog = true)]
    public class GetQuestionAnswerRankReq : IReqBase
    {
        public string type { get; set; }

        public string publishId { get; set; }

        /// <summary>
        ///  班级ID
        /// </summary>
        public string classId { get; set; }

        public string contenttype { get; set; }
    }
}
