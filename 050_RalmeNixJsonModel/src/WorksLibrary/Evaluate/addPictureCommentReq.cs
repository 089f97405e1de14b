using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate
{
    /// <summary>
    /// Comment request; it shares the search-list cache type with the other evaluation calls.
    /// </summary>
    [Portal(ProtalName = "addPictureComment", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class addPictureCommentReq : IReqBase
    {
        /// <summary>
        /// 评论内容
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 评论内容类型
        /// </summary>
        public string contentType { get; set; }

        /// <summary>
        /// 评论生成时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 评论生成者ID
        /// </summary>
        public string creatorId { get; set; }

        /// <summary>
        /// 评论生成者名字
        /// </summary>
        public string creatorName { get; set; }

        /// <summary>
        /// 评论的修改时间
        /// </summary>
        public string modifyTime { get; set; }

        /// <summary>
        /// 评论的图片的ID
        /// </summary>
        public string picId { get; set; }
    }
}
