namespace RalmeNix.ResourceFlow.Services
{
    /// <summary>
    /// Operation types of IWebResourceService.OperateWebSource (its operateType: 0 download, 1 collect, 2 send).
    /// </summary>
    internal enum ResourceOperateType
    {
        /// <summary>下载到本地</summary>
        Export = 0,

        /// <summary>转存：上传后只回传服务器路径</summary>
        TurnStorage = 2
    }
}
