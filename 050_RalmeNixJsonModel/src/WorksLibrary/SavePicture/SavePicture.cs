/*
 * Defines the savePicture request, which wraps a single PictureInfo, and its response, which
 * returns the server result together with the picture id as a string.
 */
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.WorksLibrary.SavePicture
{
    [Portal(ProtalName = "savePicture")]
    public class SavePictureReq : IReqBase
    {
        public PictureInfo pictureInfo { get; set; }
    }

    [Portal(ProtalName = "savePicture")]
    public class SavePictureResp : IRespBase
    {
        /// <summary>
        /// 服务端响应
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 图片永久Id
        /// </summary>
        public string pictureId { get; set; }
    }
}
