/*
 * Carries the catalog-list response: two lists of Catalog folders, catalogList and
 * shareCatalogList, plus the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.CloudFile.getCatalogList
{
    /// <summary>
    /// 获取个人文档目录响应
    /// </summary>
    [Portal(ProtalName = "getCatalogList", Module = ModuleEnum.AIDisk)]
    public class GetCatalogListResp : IRespBase
    {
        public List<Catalog> catalogList { get; set; }
        public List<Catalog> shareCatalogList { get; set; }

        public Public.ServerResult serverResult { get; set; }

    }

    /// <summary>
    /// 个人目录
    /// </summary>
   public class Catalog
    {
        public string catalogId { get; set; }
        public string catalogName { get; set; }
        public string CatalogType { get; set; }
        public string parentCatalogId { get; set; }
        public string createTime { get; set; }
        public string lastUpdateTime { get; set; }
        public bool IsAdded { get; set; }

       /// <summary>
       /// IsAdded starts false for every new Catalog; nothing in this class sets it afterwards.
       /// </summary>
       public Catalog()
       {
           IsAdded = false;
       }
       public string path { get; set; }
    }
}
