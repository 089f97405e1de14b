using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.CloudFile.downloadFile
{
    /// <summary>
    /// 文件下载请求
    /// </summary>
    [Portal(ProtalName = "downloadFile", Module = ModuleEnum.AIDisk)]
    public class DownloadFileReq : IReqBase
    {
        /// <summary>
        /// 文件Id
        /// </summary>
        public string fileId { get; set; }
    }
}
