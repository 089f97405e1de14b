/*
 * Sends a JSON request to a portal URL and returns the response text, writing a request log entry
 * and a response log entry that share one FID and record the elapsed time. SendRequest handles the
 * logging and timing, and SendHttpRequest does the HTTP exchange. URLs containing "getCurrentTime"
 * are fetched with GET and no body; every other URL gets a JSON POST. Exceptions inside
 * SendHttpRequest are caught and turned into a JSON error string with resultCode 10010.
 */
using RalmeNix.HttpCommom.Language;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using MelroRex.LaunchUtils;

namespace RalmeNix.HttpCommom
{
    static class JsonHttpRequest
    {

        /// <summary>
        /// Built on each read from the first network card's MAC address and the current time to the
        /// millisecond, so two reads in the same millisecond on one machine give the same value.
        /// </summary>
        public static string FID
        {
            get
            {
                string macAddress = NetWorkUtils.GetFirstNetWorkCardMac();
                string timeString = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                return macAddress + timeString;
            }
        }


        /// <summary>
        /// 发送宝盒Http请求
        /// </summary>
        /// <param name="reqJson">请求JSON</param>
        /// <param name="portalUri">Portal的URL</param>
        /// <param name="xBussinessTime"></param>
        /// <param name="webheader"></param>
        /// <param name="proxy"></param>
        /// <param name="isFilterJsonLog"></param>
        /// <returns>HTTP返回的结果串</returns>
        public static string SendRequest(string reqJson, string portalUri, out string xBussinessTime, WebHeaderCollection webheader, IWebProxy proxy, bool isFilterJsonLog)
        {
            string fid = FID;

            Stopwatch stopwatch = new Stopwatch();
            //开始计时
            stopwatch.Start();

            // With isFilterJsonLog set, both log entries leave out the JSON bodies but keep the
            // URL, FID and timing.
            Log.WriteJsonLog(Log.JsonLogType.JSON_REQ, portalUri, isFilterJsonLog ? string.Empty : reqJson, "", fid);

            string value = SendHttpRequest(portalUri, reqJson, webheader, out xBussinessTime, proxy);

            //停止计数
            stopwatch.Stop();

            Log.WriteJsonLog(Log.JsonLogType.JSON_RESP, portalUri, isFilterJsonLog ? string.Empty : value, @"(post)耗时: " + stopwatch.ElapsedMilliseconds + @" ms", fid);
            return value;
        }

        /// <summary>
        /// A plain substring test on the whole URL, so the same text inside a query string also
        /// selects GET.
        /// </summary>
        private static bool HasToBeGetPortal(string url)
        {
            return url.Contains(@"getCurrentTime");
        }

        /// <summary>
        /// 发送HTTP请求去Portal，并取得HTTP返回值
        /// </summary>
        /// <param name="url"></param>
        /// <param name="req">json请求串</param>
        /// <param name="webheader"></param>
        /// <param name="xBussinessTime"></param>
        /// <param name="proxy"></param>
        /// <returns>portal返回的http结果串</returns>
        private static string SendHttpRequest(string url, string req, WebHeaderCollection webheader, out string xBussinessTime, IWebProxy proxy)
        {
            string strResult;
            try
            {
                byte[] byteString = Encoding.UTF8.GetBytes(req);

                HttpWebRequest win = WebRequest.Create(url) as HttpWebRequest;
                bool hasToBeGetPortal = HasToBeGetPortal(url);
                if (win != null)
                {
                    // GET requests skip the headers, proxy, content type, user agent and body that
                    // the POST branch sets; only the timeouts below apply to both.
                    win.Method = hasToBeGetPortal ? "GET" : "POST";
                    if (!hasToBeGetPortal)
                    {
                        win.Headers = webheader;
                        win.KeepAlive = false;
                        win.Proxy = proxy;
                        win.AllowAutoRedirect = true;
                        win.ContentType = "application/json; charset=UTF-8";
                        win.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";
                        win.ContentLength = byteString.Length;
                    }
                    // The 50 s Timeout covers getting the response, while the 10 s
                    // ReadWriteTimeout limits each read or write on the streams.
                    win.Timeout = 50000;
                    win.ReadWriteTimeout = 10000;
                    if (!hasToBeGetPortal)
                    {
                        using (Stream reqStrem = win.GetRequestStream())
                        {
                            reqStrem.Write(byteString, 0, byteString.Length);
                            reqStrem.Close();
                        }
                    }
                }
                using (HttpWebResponse wq = win.GetResponse() as HttpWebResponse)
                {
                    using (Stream resStrem = wq.GetResponseStream())
                    {
                        // When the stream cannot be read, the result is the connection-failure
                        // JSON with an empty xBussinessTime, and the status code and description
                        // are logged.
                        if (!wq.GetResponseStream().CanRead)
                        {
                            //检测响应流是否可读
                            xBussinessTime = "";
                            strResult = "{\"serverResult\":{\"resultCode\":10010,\"resultMessage\":\"" + LanguageFactory.LanguageKeys.msg_ConnectingToServerFailed + "\"}}";
                            int resCode = (int)wq.StatusCode;
                            Log.Write(Log.LogType.Error, @"流不可读 StatusCode:" + resCode + @"StatusDescription :" + wq.StatusDescription, "", "");
                        }
                        else
                        {

                            using (StreamReader reader = new StreamReader(resStrem, Encoding.UTF8))
                            {
                                strResult = reader.ReadToEnd();
                            }
                            // Null when the response has no X-Bussiness-Time header.
                            xBussinessTime = wq.Headers["X-Bussiness-Time"];
                        }
                        resStrem.Flush();
                    }
                }


            }
            catch (Exception ex)
            {
                // HTTP error statuses also arrive here, because GetResponse throws WebException
                // for them. The result is the same connection-failure JSON, with xBussinessTime
                // set to the current local time as invariant-culture text.
                Log.Write(Log.LogType.Error, ex, url, "");

                xBussinessTime = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
                strResult = "{\"serverResult\":{\"resultCode\":10010,\"resultMessage\":\"" + LanguageFactory.LanguageKeys.msg_ConnectingToServerFailed + "\"}}";
            }
            return strResult;
        }
    }
}
