/*
 * Request and response models for the "deleteMyCloudFolder" portal call. The request carries just
 * the folder id, and the response carries only the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

/// <summary>
/// 删除文件夹
/// </summary>
namespace RalmeNix.JsonModel.MyCloudDisk.DeleteFolder
{
    [Portal(ProtalName = "deleteMyCloudFolder")]
    public class DeleteFolderReq:IReqBase
    {
        public string folderId { set; get; }
    }

    [Portal(ProtalName = "deleteMyCloudFolder")]
    public class DeleteFolderResp:IRespBase
    {
        public ServerResult serverResult { set; get; }
    }
}
