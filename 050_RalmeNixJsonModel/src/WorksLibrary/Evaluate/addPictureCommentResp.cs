using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate
{
    /// <summary>
    /// Declares no members of its own; every field comes from pictureCommentResp.
    /// </summary>
    [Portal(ProtalName = "addPictureComment", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class addPictureCommentResp : pictureCommentResp
    {
    }
}
