/*
 * Request and response models for the "deleteMyCloudResource" portal call. The request identifies
 * the resource together with lesson, user and chapter ids and an operation type. The response
 * carries only the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.MyCloudDisk.DeleteMyCloudResource
{
    [Portal(ProtalName = "deleteMyCloudResource")]
    public class DeleteMyCloudResourceReq:IReqBase
    {
        /// <summary>
        /// 课时Id
        /// </summary>
        public string courseHourId { set; get; }
        /// <summary>
        /// 资源Id
        /// </summary>
        public string resourceId { set; get; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId { set; get; }
        /// <summary>
        /// 章节id,根据章节Id查询文件时使用
        /// </summary>
        public string chapterId { set; get; }
        /// <summary>
        /// 操作类型
        /// </summary>
        public string operationType { set; get; }
    }

    [Portal(ProtalName = "deleteMyCloudResource")]
    public class DeleteMyCloudResourceRsp:IRespBase
    {
        public ServerResult serverResult { set; get; }
    }
}
