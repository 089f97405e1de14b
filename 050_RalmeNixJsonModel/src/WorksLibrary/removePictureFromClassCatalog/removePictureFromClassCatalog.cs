/*
 * Defines the removePictureFromClassCatalog request, which sends a list of Catalog2Picture pairs
 * naming the pictures and catalogs involved, and its response, which returns only the server
 * result.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog;

namespace RalmeNix.JsonModel.WorksLibrary.removePictureFromClassCatalog
{
    [Portal(ProtalName = "removePictureFromClassCatalog")]
    public class RemovePictureFromClassCatalogReq : IReqBase
    {
        public List<Catalog2Picture> catalog2PictureList { get; set; }
    }

    [Portal(ProtalName = "removePictureFromClassCatalog")]
    public class RemovePictureFromClassCatalogResp : IRespBase
    {
        /// <summary>
        /// 服务端响应
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
