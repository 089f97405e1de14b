/*
 * Request to create a picture catalog from just a name and a parent id. It carries no class or
 * creator id.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;


namespace RalmeNix.JsonModel.WorksLibrary.addPictureCatalog
{
    [Portal(ProtalName = "addPictureCatalog")]
    public class AddPictureCatalogReq : IReqBase
    {
        /// <summary>
        /// 目录名称
        /// </summary>
        public string catalogName { get; set; }

        /// <summary>
        /// 父目录编号
        /// </summary>
        public string parentCatalogId { get; set; } 
    }
}
