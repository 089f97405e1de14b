/*
 * Defines the request and response bodies for the modifyGeometricImage portal call. The request
 * pairs a boardId with one nested geometricImage, which has fewer fields than GeometricImageList:
 * it has no URL forms and no TextColor. The response carries only a ServerResult.
 */
namespace RalmeNix.JsonModel.Formula
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;

    [Portal(ProtalName="modifyGeometricImage")]
    public class modifyGeometricImageReq : IReqBase
    {
        public string boardId { get; set; }

        public geometricImage geometricImage { get; set; }
    }

    public class geometricImage
    {
        public string id { get; set; }

        public string imageFilePath { get; set; }

        public string name { get; set; }

        public string sourceFilePath { get; set; }
    }

    [Portal(ProtalName="modifyGeometricImage")]
    public class modifyGeometricImageRes : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
