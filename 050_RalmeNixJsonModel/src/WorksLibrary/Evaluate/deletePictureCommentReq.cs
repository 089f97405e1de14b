/*
 * Request to delete one picture comment by its commentId, sent to deletePictureComment with the
 * SearchList cache type.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate
{
    [Portal(ProtalName = "deletePictureComment", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class deletePictureCommentReq : IReqBase
    {
        /// <summary>
        /// 评论的ID
        /// </summary>
        public string commentId { get; set; }
    }
}
