/*
 * Response for downloadCloudRes that pairs the server result with importId, the download task
 * marker returned for the request.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.ResourceOperate.downloadCloud
{
    [Portal(ProtalName = "downloadCloudRes")]
    public class DownloadCloudResRsp:IRespBase
    {
        /// <summary>
        /// 服务器返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }
        /// <summary>
        /// 下载任务标记
        /// </summary>
        public string importId {get;set;}
    }
}
