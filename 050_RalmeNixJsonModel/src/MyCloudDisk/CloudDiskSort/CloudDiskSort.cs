/*
 * Request and response models for the "cloudDiskSort" portal call. The request names a resource, a
 * type flag saying whether that id is a file or a folder, an active flag, and the chapter that
 * bounds the scope, all as strings. The response returns only the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
namespace RalmeNix.JsonModel.MyCloudDisk.CloudDiskSort
{
    [Portal(ProtalName = "cloudDiskSort")]
    public class CloudDiskSortReq:IReqBase
    {
        /// <summary>
        /// 是否为激活状态
        /// </summary>
        public string active { set; get; }
        /// <summary>
        /// 资源Id
        /// </summary>
        public string resourceId { set; get; }
        /// <summary>
        /// 类型，为0时资源Id为文件Id，为1时资源Id为文件夹Id
        /// </summary>
        public string type { set; get; }
        /// <summary>
        /// 章节Id，圈定范围
        /// </summary>
        public string chapterId { set; get; }
    }

    [Portal(ProtalName = "cloudDiskSort")]
    public class CloudDiskSortResp:IRespBase
    {
        public ServerResult serverResult { set; get; }
    }

}
