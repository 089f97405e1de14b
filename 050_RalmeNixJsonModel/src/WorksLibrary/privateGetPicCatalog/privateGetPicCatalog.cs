/*
 * Defines two request and response pairs. privateGetPicCatalog lists catalogs under a parent
 * catalog id within a time range. privateInitPicCatalog sends a catalog name and gets a catalog id
 * back. All four types carry IsNeedCache with CacheType.SearchList.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.WorksLibrary.privateGetPicCatalog
{
    [Portal(ProtalName = "privateGetPicCatalog",IsNeedCache=true,CacheType=CacheType.SearchList)]
    public class PrivateGetPicCatalogReq : IReqBase
    {
        public string endTime { set; get; }
        public string startTime { set; get; }
        public string parentCatalogId { set; get; }
    }

    [Portal(ProtalName = "privateGetPicCatalog", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class PrivateGetPicCatalogResp : IRespBase
    {
        private List<ClassPictureCatalog> _classPictureCatalogList;
        public List<ClassPictureCatalog> classPictureCatalogList
        {
            // Created on first read, so an absent or null list reads back as empty.
            get { return _classPictureCatalogList ?? (_classPictureCatalogList=new List<ClassPictureCatalog>());}
            set { _classPictureCatalogList=value; }
        }
        /// <summary>
        /// 服务端响应
        /// </summary>
        public ServerResult serverResult { get; set; }
    }



    /// <summary>
    /// The request carries only a name; the matching response below returns the resulting
    /// catalogId.
    /// </summary>
    [Portal(ProtalName = "privateInitPicCatalog", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class PrivateInitPicCatalogReq : IReqBase
    {
        public string catalogName { get; set; }
    }


    [Portal(ProtalName = "privateInitPicCatalog", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class PrivateInitPicCatalogResp : IRespBase
    {
        public string catalogId { get; set; }
        /// <summary>
        /// 服务端响应
        /// </summary>
        public ServerResult serverResult { get; set; }
    }

}
