namespace AddinService.Interface.BusinessCommon
{
    /// <summary>
    /// 缓存服务
    /// </summary>
    public interface ICacheService
    {
        /// <summary>
        /// 服务器资源上传至本地资源
        /// </summary>
        /// <param name="portalName">协议名</param>
        /// <param name="resp">资源请求</param>
        /// <param name="req">响应返回</param>
        void ServerToCacheResource(string portalName, object resp, object req);
    }
}
