/*
 * Response for addPictureCatalog, with the new catalog id and the server result. It matches
 * AddClassPictureCatalogResp field for field.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.WorksLibrary.addPictureCatalog
{
    [Portal(ProtalName = "addPictureCatalog")]
    public class AddPictureCatalogResp : IRespBase
    {
        /// <summary>
        /// 创建的目录的编号
        /// </summary>
        public string catalogId { get; set; }

        public ServerResult serverResult { get; set; }
    }
}
