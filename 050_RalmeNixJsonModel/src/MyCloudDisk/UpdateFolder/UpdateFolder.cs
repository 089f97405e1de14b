/*
 * Request and response models for the "updateMyCloudFolder" portal call. The request sends a
 * folder id with a folder name, and the response returns only the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.MyCloudDisk.UpdateFolder
{
    [Portal(ProtalName = "updateMyCloudFolder")]
    public class UpdateFolderReq:IReqBase
    {
        /// <summary>
        /// 文件夹id
        /// </summary>
        public string folderId { set; get; }
        /// <summary>
        /// 文件夹名称
        /// </summary>
        public string folderName { set; get; }
    }

    [Portal(ProtalName = "updateMyCloudFolder")]
    public class UpdateFolderResp:IRespBase
    {
        public ServerResult serverResult { set; get; }
    }
}
