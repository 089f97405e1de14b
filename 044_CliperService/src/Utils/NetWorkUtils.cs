using System.Net;
using System.Net.NetworkInformation;
using System.Windows;

namespace CliperService.Utils
{
    using System;
    using System.IO;
    using System.Net.Cache;
    using System.Security.Cryptography;

    public class NetWorkUtils
    {
        /// <summary>
        /// 本机是否可以连接网络
        /// </summary>
        public static bool NetworkAvailable
        {
            get
            {
                try
                {
                    // A failure of the check is treated as connected rather than as offline.
                    return NetworkInterface.GetIsNetworkAvailable();
                }
                catch (Exception)
                {
                    // ignore
                    return true;
                }

            }
        }

        /// <summary>
        /// 是否可以访问互联网
        /// </summary>
        public static bool InternetConnectionAvailable
        {
            get
            {
                if (!NetworkAvailable)
                {
                    return false;
                }
                // Reachability is judged by downloading one public page; this blocks the calling
                // thread until the request completes or fails.
                return CanConnect("https://www.baidu.com");
            }
        }

        /// <summary>
        /// 能否连接host
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        public static bool CanConnect(string host)
        {
            try
            {
                using (var wc = new WebClient())
                {

                    // Any non-empty response counts as reachable; an exception or an empty body
                    // counts as not reachable.
                    using (var ms = new MemoryStream(wc.DownloadData(host)))
                    {
                        if (ms != Stream.Null && ms.Length > 0)
                        {
                            return true;
                        }
                    }


                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }
    }
}
