/*
 * Response for getContentListByMd5 with a string totalNumber, a list of matching content summaries
 * and the ServerResult.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.getContentListByMd5Req
{
    [Portal(ProtalName="getContentListByMd5")]
    public class GetContentListByMd5Rsp : IRespBase
    {       
        /// <summary>
        /// totalNumber is a string, so parse it before any numeric use.
        /// </summary>
        public string totalNumber { get; set; }
        public List<Md5SearchListContent> contentList { get; set; }
        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// Every summary field, status included, is a plain string.
    /// </summary>
    public class Md5SearchListContent
    {
        public string contentId { get; set; }

        public string contentNo { get; set; }

        public string status { get; set; }

        public string creator { get; set; }

        public string name { get; set; }
    }
}
