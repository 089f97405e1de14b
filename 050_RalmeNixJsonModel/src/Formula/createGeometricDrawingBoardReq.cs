/*
 * Request that creates a geometric drawing board. Every field is a plain string, so identifiers
 * and options such as shareRange are sent exactly as set, with no checking here, and the reply
 * returns the new boardId.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Formula
{
    [Portal(ProtalName = "createGeometricDrawingBoard")]
    public class createGeometricDrawingBoardReq:IReqBase
    {
        public string name { get; set; }
        public string bookId { get; set; }
        public string catalogId { get; set; }
        public string preparelogId { get; set; }
        public string coursehourId { get; set; }
        public string schoolSection { get; set; }
        public string subjectId { get; set; }
        public string gradeId { get; set; }
        public string termId { get; set; }
        public string shareRange { get; set; }
    }
}
