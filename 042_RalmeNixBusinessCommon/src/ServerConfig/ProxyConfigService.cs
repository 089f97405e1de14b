/*
 * Stores proxy settings in an INI file under the application's Config folder and turns them into
 * an IWebProxy. ReadProxyConfigInfo reads the ProxySet section and maps the type code to a
 * ProxyType. Only for an HTTP proxy does it also read the address, port, credentials and domain.
 * SetProxy writes all six keys through WriteProxyConfigInfo and puts the proxy on the context only
 * when that write returns true. GetProxy reads the file back onto the context, and GetWebProxy
 * builds the runtime proxy object from a ProxyInfo.
 */
using System;
using System.Globalization;
using AddinService.Enum;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Context;
using AddinService.Model;
using MelroRex.LaunchUtils;
using System.IO;
using System.Net;

namespace RalmeNix.BusinessCommon.ServerConfig
{
    class ProxyConfigService : IProxyConfigService
    {
        /// <summary>
        /// Built per instance from the application base directory, which normally ends with a
        /// separator, giving Config\ProxyConfig.ini beside the executable.
        /// </summary>
        private readonly string ProxyConfigFilePath = AppDomain.CurrentDomain.BaseDirectory + @"Config\ProxyConfig.ini";

        private const string Title = "ProxySet";
        private const string TypeKey = "ProxyType";
        private const string AddressKey = "ProxyAddress";
        private const string PortKey = "ProxyPort";
        private const string UserNameKey = "ProxyUserName";
        private const string PasswordKey = "ProxyPassword";
        private const string DomainKey = "ProxyDomain";

        public ProxyInfo ReadProxyConfigInfo()
        {
            var proxy = new ProxyInfo();
            if (string.IsNullOrEmpty(ProxyConfigFilePath))
            {
                return proxy;
            }
            // A missing file is logged as a warning and returns a ProxyInfo with default fields,
            // so callers get an object rather than null.
            if (!File.Exists(ProxyConfigFilePath))
            {
                Log.Write(Log.LogType.Warn, "无法找到代理服务器配置文件:", ProxyConfigFilePath, "");
                return proxy;
            }
            var result = IniUtils.Read(ProxyConfigFilePath, Title, TypeKey);
            // A blank or absent ProxyType key is logged as an error, and none of the other keys
            // are read.
            if (string.IsNullOrEmpty(result))
            {
                Log.Write(Log.LogType.Error, "代理服务器配置文件出错", ProxyConfigFilePath, "");
                return proxy;
            }
            // The codes map as follows: "0" to None, "1" to Http and "2" to Default. Any other
            // text leaves Type at its default value. Only code "1" reads the address, port and
            // credential keys, so those fields stay unset for every other type.
            switch (result)
            {
                case "0"://无代理
                    proxy.Type = ProxyType.None;
                    break;
                case "1":
                    proxy.Type = ProxyType.Http;
                    proxy.Address = IniUtils.Read(ProxyConfigFilePath, Title, AddressKey);
                    proxy.Port = IniUtils.Read(ProxyConfigFilePath, Title, PortKey);
                    proxy.UserName = IniUtils.Read(ProxyConfigFilePath, Title, UserNameKey);
                    proxy.Password = IniUtils.Read(ProxyConfigFilePath, Title, PasswordKey);
                    proxy.Domain = IniUtils.Read(ProxyConfigFilePath, Title, DomainKey);
                    break;
                case "2"://自动
                    proxy.Type = ProxyType.Default;
                    break;
            }
            return proxy;
        }

        /// <summary>
        /// Returns false, with a log entry, when the path or the proxy is missing; otherwise it
        /// creates the Config folder if needed and writes every key. The type is written as the
        /// number EnumUtils.GetNumberByEnum gives, formatted with the invariant culture so the
        /// digits do not depend on the machine's locale.
        /// </summary>
        private bool WriteProxyConfigInfo(ProxyInfo proxy)
        {
            if (string.IsNullOrEmpty(ProxyConfigFilePath))
            {
                Log.Write(Log.LogType.Error, "代理服务器配置文件路径错误", "", "");
                return false;
            }
            if (proxy == null)
            {
                Log.Write(Log.LogType.Error, "代理服务器配置文件路径错误", "", "");
                return false;
            }
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + @"\Config"))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + @"\Config");
            }
            IniUtils.Write(ProxyConfigFilePath, Title, TypeKey, EnumUtils.GetNumberByEnum(proxy.Type).ToString(CultureInfo.InvariantCulture));
            IniUtils.Write(ProxyConfigFilePath, Title, AddressKey, proxy.Address);
            IniUtils.Write(ProxyConfigFilePath, Title, PortKey, proxy.Port);
            IniUtils.Write(ProxyConfigFilePath, Title, UserNameKey, proxy.UserName);
            IniUtils.Write(ProxyConfigFilePath, Title, PasswordKey, proxy.Password);
            IniUtils.Write(ProxyConfigFilePath, Title, DomainKey, proxy.Domain);
            return true;
        }

        /// <summary>
        /// The context is updated only after the file write succeeds. A rejected proxy therefore
        /// leaves context.Proxy as it was.
        /// </summary>
        public void SetProxy(ProxyInfo proxy, IContext context)
        {
            if (WriteProxyConfigInfo(proxy))
            {
                context.Proxy = proxy;
            }
        }

        /// <summary>
        /// ReadProxyConfigInfo always returns an object, so this assigns context.Proxy on every
        /// call, even when the file was missing and the defaults came back.
        /// </summary>
        internal void GetProxy(IContext context)
        {
            var pr = ReadProxyConfigInfo();
           if(pr!=null)
            {
                context.Proxy = pr;
            }
        }


        /// <summary>
        /// Default asks for the system proxy settings. None, and any type not listed, returns null,
        /// which callers must read as "no proxy".
        /// </summary>
        public IWebProxy GetWebProxy(ProxyInfo  PROXY_CONFIG)
        {
            IWebProxy webproxy = null;
            switch (PROXY_CONFIG.Type)
            {
                case ProxyType.Default:
                    webproxy = WebRequest.GetSystemWebProxy();
                    break;
                case ProxyType.Http:
                    //ip需要去除http:// ,否则会拼接http://http://
                    var ip = PROXY_CONFIG.Address.Trim();
                    if (ip.StartsWith("http://"))
                    {
                        ip = ip.Substring(7);
                    }
                    //出现IPV6问题
                    if (ip.Contains(":"))
                    {
                        ip = "[" + ip + "]";
                    }
                    //设置端口
                    webproxy = new WebProxy(new Uri("http://" + ip + ":" + PROXY_CONFIG.Port));
                    // Credentials are attached only when a user name is set. The password and
                    // domain are passed even when they are empty.
                    if (!string.IsNullOrEmpty(PROXY_CONFIG.UserName))
                    {
                        webproxy.Credentials = new NetworkCredential(PROXY_CONFIG.UserName, PROXY_CONFIG.Password, PROXY_CONFIG.Domain);
                    }
                    break;
                case ProxyType.None:
                    break;
            }
            return webproxy;
        }
    }
}
