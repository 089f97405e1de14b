/*
 * Response for getClassPictures, holding a page of PictureInfo items, the server result and the
 * total count.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.WorksLibrary.getClassPictures
{
    [Portal(ProtalName = "getClassPictures", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class GetClassPicturesResp : IRespBase
    {
        private List<PictureInfo> _pictureInfoList;

        /// <summary>
        /// 图片信息列表
        /// </summary>
        public List<PictureInfo> pictureInfoList
        {
            // The first read with no list stored creates and keeps an empty one, so this getter
            // never returns null.
            get { return _pictureInfoList ?? (_pictureInfoList = new List<PictureInfo>()); }
            set { _pictureInfoList = value; }
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// The total is a string here, while the rank list response uses an int.
        /// </summary>
        public string totalRecord { get; set; }
    }
}
