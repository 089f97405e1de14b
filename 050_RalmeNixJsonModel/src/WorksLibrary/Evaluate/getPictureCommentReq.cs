/*
 * Request for a page of comments on one picture, sent to getPictureComment.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate
{
    [Portal(ProtalName = "getPictureComment", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class getPictureCommentReq : IReqBase
    {
        /// <summary>
        /// 请求该图片的ID
        /// </summary>
        public string picId { get; set; }

        /// <summary>
        /// The page size, page number and time bounds are all strings, and nothing here checks
        /// their format or range.
        /// </summary>
        public string numPerNum { get; set; }

        public string pageNum { get; set; }

        public string startTime { get; set; }

        public string endTime { get; set; }
    }
}
