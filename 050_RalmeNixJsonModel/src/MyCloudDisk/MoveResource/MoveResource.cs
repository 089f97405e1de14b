/*
 * Request and response models for the "moveResource" portal call. The request names the source
 * folder, the resource id, the target folder and the target position, all as strings. The response
 * returns only the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.MyCloudDisk.MoveResource
{
    [Portal(ProtalName = "moveResource")]
    public class MoveResourceReq:IReqBase
    {
        /// <summary>
        /// 源文件夹Id
        /// </summary>
        public string folderId { set; get; }
        /// <summary>
        /// 资源id
        /// </summary>
        public string resourcesId { set; get; }
        /// <summary>
        /// 转移文件夹的id
        /// </summary>
        public string targetFolder { set; get; }

        /// <summary>
        /// 转移的位置
        /// </summary>
        public string targetPosition { set; get; }
    }

    [Portal(ProtalName = "moveResource")]
    public class MoveResourceResp:IRespBase
    {
        public ServerResult serverResult { set; get; }
    }

}
