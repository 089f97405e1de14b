/*
 * Request and response models for the "addMyCloudFolder" portal call. The request names the folder
 * and the chapter it belongs to, and the response returns only the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.MyCloudDisk.AddFolder
{
    [Portal(ProtalName = "addMyCloudFolder")]
    public class AddFolderReq:IReqBase
    {
        /// <summary>
        /// 文件夹名称
        /// </summary>
        public string folderName { set; get; }

        /// <summary>
        /// 章节Id
        /// </summary>
        public string chapterId { set; get; }
    }

    [Portal(ProtalName = "addMyCloudFolder")]
    public class AddFolderResp:IRespBase
    {
        public ServerResult serverResult { set; get; }
    }
}
