/*
 * Turns proxy settings, by default those of the current context, into an IWebProxy for outgoing
 * HTTP requests. The result is no proxy, the system proxy, or an explicit HTTP proxy with optional
 * credentials.
 */
using System;
using System.Net;
using AddinService.Interface.BusinessFramework;
using AddinService.Model;
using RalmeNix.Core;
using AddinService.Enum;

namespace RalmeNix.BusinessFramework.RemoteHelps
{
    /// <summary>
    /// 代理设置 如果有私有代理 请修改得到WebProxy对象位置 等方法
    /// </summary>
    internal class HttpProxyHelper : IHttpProxyService
    {
        private HttpProxyHelper()
        {

        }
        /// <summary>
        /// Each call creates a new instance; the helper holds no state.
        /// </summary>
        public static HttpProxyHelper GetInstance()
        {
            return new HttpProxyHelper();
        }
        public IWebProxy GetWebProxy()
        {
            ProxyInfo proxyConfig = CurrentContext.Value.Proxy;
            return GetWebProxy(proxyConfig);
        }

        /// <summary>
        ///根据配置文件的配置设置接口代理对象
        /// </summary>
        /// <param name="proxyConfig">代理配置</param>
        public IWebProxy GetWebProxy(ProxyInfo proxyConfig)
        {
            IWebProxy webProxy = null;
            // None, and any type without a case here, returns null.
            switch (proxyConfig.Type)
            {
                case ProxyType.None:
                    break;
                case ProxyType.Default:
                    webProxy = WebRequest.GetSystemWebProxy();
                    break;
                case ProxyType.Http:
                    string addressStr = proxyConfig.Address.Trim();
                    if (addressStr.StartsWith(@"http://"))
                    {
                        addressStr = addressStr.Substring(7);
                    }
                    if (addressStr.Contains(":"))
                    {
                        addressStr = "[" + addressStr + "]";
                    }
                    webProxy = new WebProxy(new Uri(@"http://" + addressStr + ":" + proxyConfig.Port));

                    // Credentials are attached only when a user name is set; password and domain
                    // are passed as they are.
                    if (!string.IsNullOrEmpty(proxyConfig.UserName))
                    {
                        ((WebProxy)webProxy).Credentials = new NetworkCredential(proxyConfig.UserName, proxyConfig.Password, proxyConfig.Domain);
                    }
                    break;
            }
            return webProxy;
        }
    }
}
