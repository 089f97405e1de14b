using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.FileUpload
{
    /// <summary>
    /// Reply of the multipart file upload (HttpUploadPath). succFiles and failFiles map the
    /// uploaded file name to its server path or failure; the first succFiles value is the stored path.
    /// </summary>
    public class FileUpRsp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 上传成功的文件：文件名 -> 服务器路径
        /// </summary>
        public Dictionary<string, string> succFiles { get; set; }

        /// <summary>
        /// 上传失败的文件：文件名 -> 失败信息
        /// </summary>
        public Dictionary<string, string> failFiles { get; set; }

        /// <summary>
        /// 失败原因
        /// </summary>
        public string failReason { get; set; }

        /// <summary>
        /// 文件MD5（老版本服务不返回，由客户端补上）
        /// </summary>
        public string fileMd5 { get; set; }

        /// <summary>
        /// 本地缓存路径，客户端填写
        /// </summary>
        public string CachePath { get; set; }
    }
}
