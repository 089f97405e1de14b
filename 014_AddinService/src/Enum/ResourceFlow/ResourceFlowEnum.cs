namespace AddinService.Enum.ResourceFlow
{
    using System;
    using System.Runtime.InteropServices;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// 资源流程控制枚举
    /// </summary>
    [Serializable, ComVisible(true), Flags]
    public enum ResourceFlowEnum
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 资源详情
        /// </summary>
        ResourceDetails=0x00000001,
        /// <summary>
        /// 资源下载
        /// </summary>
        ResourceDownload=0x00000002,
        /// <summary>
        /// 解密
        /// </summary>
        Decryption=0x00000004,
        /// <summary>
        /// 解压
        /// </summary>
        Unzip=0x00000008,
        /// <summary>
        /// 下载流文件
        /// </summary>
        DownloadStream=0x00000010,
        /// <summary>
        /// 解密资源但不保存文件
        /// </summary>
        NonCacheFile=0x00000020,
        /// <summary>
        /// 所有兼容版本均使用该枚举
        /// </summary>
        All=0x0000000F
    }
}
