/*
 * Response for getFileInfoByMd5List returning file records next to the ServerResult. Each record
 * has an id, a type, a business object id, an MD5, a download path, a name and a format.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.getFileInfoByMd5List
{
    [Portal(ProtalName="getFileInfoByMd5List")]
    public class GetFileInfoByMd5ListRsp : IRespBase
    {
        public List<FileInfo> fileInfoList { get; set; }

        public ServerResult serverResult { get; set; }

        /// <summary>
        /// Nested in the response, so outside code names it GetFileInfoByMd5ListRsp.FileInfo, which
        /// keeps it apart from System.IO.FileInfo. Its fileMd5 lets each record be matched to an
        /// entry of the request's fileMd5List.
        /// </summary>
        public class FileInfo
        {
            /// <summary>
            /// 交卷文件ID
            /// </summary>
            public string fileId { get; set; }
            /// <summary>
            /// 文件类型,延续考试中心定义:1:答案和解析 2:视频 3:PDF  4:关键词库
            /// </summary>
            public string fileType { get; set; }
            /// <summary>
            /// 业务ID,目前包含：作业报告ID,作业ID,批阅ID
            /// </summary>
            public string objectId { get; set; }
            /// <summary>
            /// 文件MD5值
            /// </summary>
            public string fileMd5 { get; set; }
            /// <summary>
            /// 文件下载路径
            /// </summary>
            public string localpath { get; set; }
            /// <summary>
            /// 文件名称
            /// </summary>
            public string filename { get; set; }
            /// <summary>
            /// 文件格式
            /// </summary>
            public string format { get; set; }
        }
    }
}
