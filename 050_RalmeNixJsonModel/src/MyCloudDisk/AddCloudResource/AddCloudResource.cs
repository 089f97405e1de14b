/*
 * Request and response models for the "addMyCloudResource" portal call. The request sends the
 * folder, lesson, resource, operation type and sub-content type, and the response carries only the
 * server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.MyCloudDisk.AddCloudResource
{
    [Portal(ProtalName = "addMyCloudResource")]
    public class AddMyCloudResourceReq:IReqBase
    {
        /// <summary>
        /// 文件夹Id
        /// </summary>
        public string folderId { set; get; }
        /// <summary>
        /// 课时Id
        /// </summary>
        public string lessonId { set; get; }
        /// <summary>
        /// 操作类型
        /// </summary>
        public string operationType { set; get; }
        /// <summary>
        /// 资源Id
        /// </summary>
        public string resourceId { set; get; }
        /// <summary>
        /// 子资源类型
        /// </summary>
        public string subcontentType { set; get; }
    }

    [Portal(ProtalName = "addMyCloudResource")]
    public class AddMyCloudResourceRsp:IRespBase
    {
        public ServerResult serverResult { set; get; }//请求状态
    }
}
