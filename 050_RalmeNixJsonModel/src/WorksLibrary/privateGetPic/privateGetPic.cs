/*
 * Defines the privateGetPic request, filtered by time range and catalog id; both types carry
 * IsNeedCache with CacheType.SearchList. The response returns the pictures found.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Enum;


namespace RalmeNix.JsonModel.WorksLibrary.privateGetPic
{
    [Portal(ProtalName = "privateGetPic", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class PrivateGetPicReq : IReqBase
    {
        public string startTime { set; get; }
        public string endTime { set; get; }
        public string catalogId { set; get; }
    }


    [Portal(ProtalName = "privateGetPic", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class PrivateGetPicResp : IRespBase
    {
        private List<PictureInfo> _pictureInfoList;
        public List<PictureInfo> pictureInfoList
        {
            // Creates and keeps an empty list on first read, so callers get an empty list rather
            // than null.
            get { return _pictureInfoList ?? (_pictureInfoList=new List<PictureInfo>());}
            set { _pictureInfoList=value; }
        }
        /// <summary>
        /// 服务端响应
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
