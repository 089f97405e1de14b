/*
 * Defines the request and response bodies for the modifyGeometricDrawingBoard portal call, and
 * tags both with that same portal name. The request carries the board's identifiers, name and
 * classification fields, all as strings. The response returns a boardId alongside the
 * ServerResult.
 */
namespace RalmeNix.JsonModel.Formula
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;

    [Portal(ProtalName="modifyGeometricDrawingBoard")]
    public class modifyGeometricDrawingBoardReq : IReqBase
    {
        public string boardCode { get; set; }

        public string boardId { get; set; }

        public string gradeId { get; set; }

        public string name { get; set; }

        public string schoolSection { get; set; }

        public string shareRange { get; set; }

        public string subjectId { get; set; }

        public string termId { get; set; }

        public string versionNum { get; set; }
    }

    [Portal(ProtalName="modifyGeometricDrawingBoard")]
    public class modifyGeometricDrawingBoardRes : IRespBase
    {
        public string boardId { get; set; }

        public ServerResult serverResult { get; set; }
    }
}
