/*
 * Request and response models for the "getChunkFileByMD5" call. The request sends a file's MD5,
 * and the response returns a ChunkFile record with the server result. ChunkFile keeps every value
 * as a string, including the file and chunk sizes, the completion flag and both timestamps.
 * Callers therefore parse these values before doing arithmetic, comparing times or testing
 * completion.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Other.getChunkFileByMD5
{
    [Portal(ProtalName = "getChunkFileByMD5", Module = ModuleEnum.Default)]
    public class getChunkFileByMD5Req : IReqBase
    {
        public string filemd5
        {
            get;
            set;
        }
    }

    [Portal(ProtalName = "getChunkFileByMD5")]
    public class getChunkFileByMD5Resp : IRespBase
    {
        public ServerResult serverResult
        {
            get;
            set;
        }

        /// <summary>
        /// Deserialization leaves this null when the JSON has no chunkFile, so callers check it
        /// before reading chunk fields.
        /// </summary>
        public ChunkFile chunkFile
        {
            get;
            set;
        }
    }

    public class ChunkFile
    {
        /// <summary>
        /// 分块ID
        /// </summary>
        public string chunkId
        {
            get;
            set;
        }

        /// <summary>
        /// 文件md5
        /// </summary>
        public string filemd5
        {
            get;
            set;
        }

        /// <summary>
        /// 文件大小
        /// </summary>
        public string fileSize
        {
            // The file size and chunk size are both text; dividing one by the other to count
            // chunks needs them parsed as numbers.
            get;
            set;
        }

        /// <summary>
        /// 分块大小
        /// </summary>
        public string chunkSize
        {
            get;
            set;
        }

        /// <summary>
        /// 文件保存路径
        /// </summary>
        public string chunkPath
        {
            get;
            set;
        }

        /// <summary>
        /// 是否上传完成
        /// </summary>
        public string isComplete
        {
            // The completion flag is a string, not a bool, so tests must compare it against the
            // server's text values.
            get;
            set;
        }

        /// <summary>
        /// 文件分块创建时间
        /// </summary>
        public string createTime
        {
            get;
            set;
        }

        /// <summary>
        /// 文件分块最近一次上传时间
        /// </summary>
        public string lastModifyTime
        {
            get;
            set;
        }
    }
}
