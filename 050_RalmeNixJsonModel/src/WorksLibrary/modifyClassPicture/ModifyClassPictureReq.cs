/*
 * Defines the modifyClassPicture request, which carries one PictureInfo, and its response, which
 * returns only the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.WorksLibrary.modifyClassPicture
{
     [Portal(ProtalName = "modifyClassPicture")]
    public class ModifyClassPictureReq:IReqBase
    {
        public PictureInfo pictureInfo { get; set; }
    }
     [Portal(ProtalName = "modifyClassPicture")]
     public class ModifyClassPictureResp : IRespBase
     {
         /// <summary>
         /// 服务端响应
         /// </summary>
         public ServerResult serverResult { get; set; }
     }
}
