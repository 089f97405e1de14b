/*
 * Request for the details of one picture by picId. It uses the same portal and cache settings as
 * getClassPictureInfoResp.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate
{
    [Portal( ProtalName = "getClassPictureInfo", IsNeedCache = true, CacheType =
            CacheType.SearchList  )]
    public class getClassPictureInfoReq : IReqBase
    {
        /// <summary>
        /// 需要获取的图片的ID
        /// </summary>
        public string picId { get; set; }
    }
}
