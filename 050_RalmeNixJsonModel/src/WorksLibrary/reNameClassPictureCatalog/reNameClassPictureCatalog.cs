/*
 * Defines the reNameClassPictureCatalog request, which sends the catalog id, the new name, the
 * class id and the catalog type as strings, and its response, which returns only the server
 * result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.WorksLibrary.reNameClassPictureCatalog
{
    [Portal(ProtalName = "reNameClassPictureCatalog")]
    public class ReNameClassPictureCatalogReq : IReqBase
    {

        public string catalogId { get; set; }

        public string catalogName { get; set; }

        public string classId { get; set; }

        public string catalogType { get; set; }
    }

    [Portal(ProtalName = "reNameClassPictureCatalog")]
    public class ReNameClassPictureCatalogResp : IRespBase
    {
        /// <summary>
        /// 服务端响应
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
