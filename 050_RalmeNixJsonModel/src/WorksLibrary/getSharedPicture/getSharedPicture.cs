/*
 * Defines the getSharedPicture request, with name, user, paging and date filters, and its
 * response, which lists shared Catalog2Picture entries with a total count.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog;

namespace RalmeNix.JsonModel.WorksLibrary.getSharedPicture
{
    [Portal(ProtalName = "getSharedPicture")]
    public class GetSharedPictureReq : IReqBase
    {
        public string picName { get; set; }

        public string userId { get; set; }

        /// <summary>
        /// Paging values here are ints, so an unset value is sent as 0, unlike the string paging in
        /// getPicAndCatalog.
        /// </summary>
        public int numPerPage { get; set; }

        public int pageNum { get; set; }

        public string dateRange { get; set; }

        public string endTime { get; set; }

        public string startTime { get; set; }
    }

    [Portal(ProtalName = "getSharedPicture")]
    public class GetSharedPictureResp : IRespBase
    {

        /// <summary>
        /// Not created on read, so it can be null when the JSON omits it.
        /// </summary>
        public List<Catalog2Picture> shareList { get; set; }

        public int totalCount { get; set; }

        /// <summary>
        /// 服务端响应
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
