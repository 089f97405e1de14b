using AddinService.Enum.Resource;

namespace AddinService.Model.BusinessModel.HotPointFile
{
    /// <summary>
    /// 热点文件Info
    /// </summary>
    public class HotFileInfo
    {
        /// <summary>
        /// 热点文件编号
        /// </summary>
        public string FileId { get; set; }

        /// <summary>
        /// 热点文件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 热点文件类型
        /// </summary>
        public FormatType FileFormat { get; set; }

        /// <summary>
        /// 本地地址
        /// </summary>
        public string LocalPath { get; set; }

        /// <summary>
        /// 远程地址
        /// </summary>
        public string RemotePath { get; set; }

        /// <summary>
        /// 流化播放地址
        /// </summary>
        public string isStreamFile { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public long size { get; set; }

        /// <summary>
        /// 密钥
        /// </summary>
        public string ContentKey { get; set; }
    }
}
