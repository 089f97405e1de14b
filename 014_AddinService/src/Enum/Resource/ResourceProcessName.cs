namespace AddinService.Enum.Resource
{
    /// <summary>
    /// 资源服务处理阶段名称
    /// </summary>
    public enum ResourceProcessName
    {
        /// <summary>
        /// 取消
        /// </summary>
        Cancel = -1,
        /// <summary>
        /// 初始化
        /// </summary>
        Init = 0,
        /// <summary>
        /// 获取资源详细信息
        /// </summary>
        ProcessGetResourceDetails = 1,
        /// <summary>
        /// 下载资源
        /// </summary>
        ProcessDownloadResource = 2,
        /// <summary>
        /// 解密资源
        /// </summary>
        ProcessDecryptionResource = 3,
        /// <summary>
        /// 解压资源
        /// </summary>
        ProcessDecompressionResource = 4
    }
}
