/*
 * Response for addClassPictureCatalog. It carries the id of the created catalog and the server
 * result, and catalogId has no default.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.WorksLibrary.addClassPictureCatalog
{
    [Portal(ProtalName = "addClassPictureCatalog")]
    public class AddClassPictureCatalogResp : IRespBase
    {
        /// <summary>
        /// 创建的目录的编号
        /// </summary>
        public string catalogId { get; set; }

        public ServerResult serverResult { get; set; }
    }
}
