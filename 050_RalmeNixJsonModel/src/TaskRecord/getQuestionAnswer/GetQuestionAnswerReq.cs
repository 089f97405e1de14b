/*
 * Request for the getQuestionAnswer portal, naming a type, a publication, a class, a question and
 * a content type as strings, with IsFilterJsonLog set on its Portal attribute.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.TaskRecord.getQuestionAnswer
{
    [Portal(ProtalName = "getQuestionAnswer", IsFilterJsonLog = true)]
    public class GetQuestionAnswerReq : IReqBase
    {
        public string type { get; set; }

        public string publishId { get; set; }

        /// <summary>
        ///  班级ID
        /// </summary>
        public string classId { get; set; }

        public string questionId { get; set; }

        public string contenttype { get; set; }
    }
}
