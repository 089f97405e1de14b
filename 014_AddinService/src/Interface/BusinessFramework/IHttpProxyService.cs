/*
 * Builds an IWebProxy from a ProxyInfo, the same type IContext exposes as Proxy.
 */
using System.Net;
using AddinService.Model;

namespace AddinService.Interface.BusinessFramework
{
    public interface IHttpProxyService
    {
        IWebProxy GetWebProxy(ProxyInfo proxyConfig);
    }
}
