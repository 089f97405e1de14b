/*
 * Request body for the modifyPictureRecommend portal. It names a picture by id, gives the record
 * type and gives the resource kind.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate
{
    /// <summary>
    /// Unlike the comment requests, this portal entry sets no IsNeedCache or CacheType.
    /// </summary>
    [Portal(ProtalName = "modifyPictureRecommend")]
    public class ModifyPictureRecommendReq : IReqBase
    {
        /// <summary>
        /// 所要收藏分享的图片的ID
        /// </summary>
        public string picId { get; set; }

        /// <summary>
        /// 收藏分享的类型，记录类型名：“LikeClick"：图片收藏类型 "Recommend"：图片推荐类型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 记录的种类  “IMAGE”图片    “DYNAPHOTO”视频帧
        /// </summary>
        public string resourceType { get; set; }
    }
}
