/*
 * Response for deletePictureComment. It reuses the isDelete, commentId and serverResult fields of
 * pictureCommentResp unchanged.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate
{
    [Portal(ProtalName = "deletePictureComment", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class deletePictureCommentResp : pictureCommentResp
    {
    }
}
