/*
 * Defines the moveClassPicture request, which sends a list of Catalog2Picture pairs along with a
 * single catalogId and classId, and its response, which returns only the server result.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog;

namespace RalmeNix.JsonModel.WorksLibrary.moveClassPicture
{
    [Portal(ProtalName = "moveClassPicture")]
    public class MoveClassPictureReq : IReqBase
    {
        public List<Catalog2Picture> catalog2PictureList { get; set; }

        public string catalogId { get; set; }
        public string classId { get; set; }
    }

    [Portal(ProtalName = "moveClassPicture")]
    public class MoveClassPictureResp : IRespBase
    {
        /// <summary>
        /// 服务端响应
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
