/*
 * Response for getPictureCatalog: the server result and a flat list of PictureCatalog entries.
 * Each entry points to its parent through parentCatalogId, so a caller that needs a tree must
 * match those ids. Ids and counts stay as the strings received. The list has no default, so it is
 * null unless set.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.WorksLibrary.getClassPictureCatalog
{
    [Portal(ProtalName = "getPictureCatalog")]
    public class GetPictureCatalogResp : IRespBase
    {
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 图片目录列表
        /// </summary>
        public List<PictureCatalog> pictureCatalogList { get; set; }
    }

    /// <summary>
    /// One catalog row; pictureCount is a string, so it must be parsed before any arithmetic.
    /// </summary>
    public class PictureCatalog
    {
        /// <summary>
        /// 图片目录编号
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 图片目录名称
        /// </summary>
        public string catalogName { get; set; }

        /// <summary>
        /// 图片目录类型
        /// </summary>
        public string catalogType { get; set; }

        /// <summary>
        /// 父目录编号
        /// </summary>
        public string parentCatalogId { get; set; }

        /// <summary>
        /// 图片目录中图片数量
        /// </summary>
        public string pictureCount { get; set; }

        /// <summary>
        /// 学科编号
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 学科名称
        /// </summary>
        public string subjectName { get; set; }
    }
}
