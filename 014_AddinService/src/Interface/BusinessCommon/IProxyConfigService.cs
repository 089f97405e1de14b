namespace AddinService.Interface.BusinessCommon
{
    using AddinService.Interface.Context;
    using AddinService.Model;
    using System.Net;

    /// <summary>
    /// 网络代理设置服务
    /// </summary>
    public interface IProxyConfigService
    {
        /// <summary>
        /// 设置代理信息
        /// </summary>
        /// <param name="proxy">代理对象</param>
        /// <param name="context">上下文</param>
        void SetProxy(ProxyInfo proxy, IContext context);

        /// <summary>
        /// 获取Web代理信息
        /// </summary>
        /// <param name="PROXY_CONFIG">代理信息对象</param>
        /// <returns>Web代理对象</returns>
        IWebProxy GetWebProxy(ProxyInfo PROXY_CONFIG);

        /// <summary>
        /// 读取Proxy配置文件信息
        /// </summary>
        /// <returns>代理配置对象</returns>
        ProxyInfo ReadProxyConfigInfo();
    }
}
