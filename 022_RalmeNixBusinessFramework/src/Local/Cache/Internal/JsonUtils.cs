/*
 * Small helpers for the JSON cache: build its directory path, derive a cache file name from a
 * portal URL, and check JSON for local resource references.
 */
using System;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.DBCommon.Resource;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    /// <summary>
    /// json工具
    /// </summary>
    internal class JsonUtils
    {
        /// <summary>
        /// 创建文件的目录路径
        /// </summary>
        /// <returns></returns>
        public static string GetJsonDir()
        {
            // The base directory and the two system parameters are joined without added
            // separators, so the parameters must supply their own.
            return AppDomain.CurrentDomain.BaseDirectory + SystemConstValueBiz.ReadSystemParam("dataPath") + SystemConstValueBiz.ReadSystemParam("jsonCachePath");

        }

        /// <summary>
        /// 创建一个文件名称，用于存储前置机响应的数据
        /// </summary>
        /// <param name="url">请求的完整URL</param>
        /// <returns></returns>
        public static string CreateServerCacheFileName(string url)
        {
            string address;
            string port;
            if (LocalServiceConfigService.GetAddressAndPortByPortal(url, out address, out port))
            {
                // Dots become underscores, e.g. address "x.y.z" and port "80" give
                // "x_y_z_80.json"; a URL that cannot be resolved yields an empty name.
                address = address.Replace('.', '_');
                return address + "_" + port + ".json";
            }
            return String.Empty;
        }

        /// <summary>
        /// 验证json是否需要代理资源同步
        /// </summary>
        public static bool IsUnResourceSync(string json)
        {
            var isLocalResource = LocalResourceUtils.ContainLocalResource(json);
            var isLocalFtp = LocalFileUtils.ContainLocalFtp(json);
            // True when the JSON contains either a local resource or a local FTP reference, as
            // judged by the two helpers.
            return isLocalResource || isLocalFtp;
        }
    }
}
