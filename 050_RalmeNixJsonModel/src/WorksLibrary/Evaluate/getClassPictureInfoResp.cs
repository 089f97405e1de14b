/*
 * Response for getClassPictureInfo, holding a single PictureInfo and the server result. Unlike the
 * list responses, pictureInfo has no default and stays null unless it is set.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate
{
    [Portal(ProtalName = "getClassPictureInfo", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class getClassPictureInfoResp : IRespBase
    {
        /// <summary>
        /// 返回图片的信息
        /// </summary>
        public PictureInfo pictureInfo { get; set; }

        public ServerResult serverResult { get; set; }
    }
}
