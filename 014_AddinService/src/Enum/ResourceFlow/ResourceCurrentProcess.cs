using System;

namespace AddinService.Enum.ResourceFlow
{
    /// <summary>
    /// 处于哪一阶段的资源
    /// </summary>
    public enum ResourceCurrentProcess
    {
        /// <summary>
        /// 取消
        /// </summary>
        Cancel = -1,
        /// <summary>
        /// 处于获取资源详情阶段
        /// </summary>
        GetResourceDetails = 0,
        /// <summary>
        /// 处于资源下载阶段
        /// </summary>
        DownloadResource = 1,
        /// <summary>
        /// 处于资源解密阶段
        /// </summary>
        DecryptionResource = 2,
        /// <summary>
        /// 处于资源解压阶段
        /// </summary>
        DecompressionResource = 3,
        /// <summary>
        /// Rtmp连接
        /// </summary>
        RtmpConnection = 4,
        /// <summary>
        /// 完成
        /// </summary>
        Completed = 5


    }
}
