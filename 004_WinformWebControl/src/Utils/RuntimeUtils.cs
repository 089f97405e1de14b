/*
 * Starts and stops the Gecko XPCOM runtime and writes user preferences that apply to every browser
 * it hosts.
 */
using Gecko;

namespace WinformWebControl.Utils
{
    public static class RuntimeUtils
    {
        /// <summary>
        /// 设置信任的网站域名，多个用逗号分隔;谨慎使用!
        /// example:http://203.0.113.31:8080
        /// </summary>
        /// <param name="urls"></param>
        public static void Trust(string urls)
        {
            // The assignment overwrites the whole preference, so each call replaces the list set
            // by the previous call.
            GeckoPreferences.User["network.negotiate-auth.trusted-uris"] = urls;
        }

        /// <summary>
        /// 初始化环境
        /// </summary>
        public static void Initialize()
        {
            // XPCOM is started first, and the preference below is then written into the engine it
            // started.
            Xpcom.Initialize();

            //不支持SSL/TLS加密协议，启用这个选项则支持
            GeckoPreferences.User["security.enterprise_roots.enabled"] = true;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public static void ShutDown()
        {
            Xpcom.Shutdown();
        }
    }
}
