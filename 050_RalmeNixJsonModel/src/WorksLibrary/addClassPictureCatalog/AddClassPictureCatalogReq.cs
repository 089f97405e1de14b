/*
 * Request to create a picture catalog for a class under a parent catalog, naming the creator. It
 * goes to addClassPictureCatalog, and AddClassPictureCatalogResp returns the new catalog id.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;


namespace RalmeNix.JsonModel.WorksLibrary.addClassPictureCatalog
{
    [Portal(ProtalName = "addClassPictureCatalog")]
    public class AddClassPictureCatalogReq : IReqBase
    {
        /// <summary>
        /// 目录名称
        /// </summary>
        public string catalogName { get; set; }

        /// <summary>
        /// 班级编号
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 创建者id
        /// </summary>
        public string creatorId { get; set; }

        /// <summary>
        /// 父目录编号
        /// </summary>
        public string parentCatalogId { get; set; } 
    }
}
