/*
 * Request to the deleteClassPicture portal. It names pictures through catalog-to-picture
 * relations, lists catalogs in catalogIdList, and gives the current class. Catalog2Picture comes
 * from the savePictureToClassCatalog namespace.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog;

namespace RalmeNix.JsonModel.WorksLibrary.deleteClassPicture
{
    [Portal(ProtalName = "deleteClassPicture")]
    public class DeleteClassPictureReq : IReqBase
    {
        /// <summary>
        /// 目录图片关系列表
        /// </summary>
        public List<Catalog2Picture> catalog2PictureList { get; set; } 

        /// <summary>
        /// 要删除的目录列表
        /// </summary>
        public List<string> catalogIdList { get; set; }

        /// <summary>
        /// 当前班级ID
        /// </summary>
        public string classId { get; set; }
    }
}
