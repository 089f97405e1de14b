/*
 * Defines the privateSubmitPic request, which sends a list of PictureInfo, and its response, which
 * returns a PictureInfo list for the uploaded items. Neither list is created on read, so both can
 * be null.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.WorksLibrary.privateSubmitPic
{
    [Portal(ProtalName = "privateSubmitPic")]
    public class PrivateSubmitPicReq : IReqBase
    {
        public List<PictureInfo> pictureInfoList { get; set; }

    }
    [Portal(ProtalName = "privateSubmitPic")]
    public class PrivateSubmitPicResp : IRespBase
    {
        /// <summary>
        /// 上传成功的返回信息
        /// </summary>
        public List<PictureInfo> pictureInfoList { get; set; }

        /// <summary>
        /// 服务端响应
        /// </summary>
        public ServerResult serverResult { get; set; }

    }

}
