using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.ResourceOperate.downloadCloud
{
    /// <summary>
    /// 下载云盘资源请求req
    /// </summary>
    [Portal(ProtalName = "downloadCloudRes")]
    public class DownloadCloudResReq:IReqBase
    {
        /// <summary>
        /// 资源地址
        /// </summary>
        public string fileUrl { get; set; }
        /// <summary>
        /// 教学资源/课程资源ID
        /// </summary>
        public string resourcesId { get; set; }
        /// <summary>
        /// 教学资源/课程资源/media （ media类型指的是视频 音频等类型 media类型的时候fileUrl需要传入一个rtsp地址）
        /// </summary>
        public string resourcesType { get; set; }
        /// <summary>
        /// 教学资料资源编号
        /// </summary>
        public string contentNo { get; set; }
        /// <summary>
        /// 下载目标资源所属机构编码
        /// </summary>
        public string branchCode { get; set; }
    }
}
