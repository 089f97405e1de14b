/*
 * Decides whether the client is offline, on the intranet or on the internet by sending a GET to a
 * server's getCurrentTime endpoint within a time limit. TryLinkServer tries the intranet portal,
 * then the extranet one. Each probe goes through TryLinkServerUrl and Post, which starts an
 * asynchronous request and waits while RespCallback and ReadCallBack read the reply on pool
 * threads. The probe and its callbacks communicate through static fields: the wait event, the
 * parsed time, the current URL and the link flags. Every probe replaces these fields.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using RalmeNix.JsonModel.Other.GetCurrentTime;
using MelroRex.LaunchUtils;
using System.Net.NetworkInformation;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.JsonModel.Enum;
using AddinService.Enum;

namespace RalmeNix.BusinessFramework.RemoteHelps
{
    /// <summary>
    /// 服务器连接帮助类
    /// 该类功能主要是判断服务器是否可以联通
    /// </summary>
    internal class ServerLinkHelper
    {
        /// <summary>
        /// 变量锁
        /// </summary>
        public static bool IsTryingLink;

        /// <summary>
        /// 是否可以连接服务器
        /// </summary>
        public static bool CanLinkToService = true;
        /// <summary>
        /// While false, TryLinkServer skips the intranet and goes straight to the extranet probe;
        /// ResetServerLink sets it back.
        /// </summary>
        private static bool canIntranet = true;
        /// <summary>
        /// 当前正在访问的Url
        /// </summary>
        private static string _currentUrl;
        public static void ResetServerLink()
        {
            canIntranet = true;
        }
        /// <summary>
        /// Returns the server time text from the successful probe, or an empty string. With no
        /// network adapter available, it returns Offline at once. If the intranet fails but the
        /// extranet answers, it returns ExtranetOnline and clears canIntranet. Later calls then try
        /// only the extranet until that fails, which gives Offline and restores the flag, or until
        /// ResetServerLink runs.
        /// </summary>
        public static string TryLinkServer(out RunType runType)
        {
            string systemTime = string.Empty;
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                runType = RunType.Offline;
                Log.Write(Log.LogType.Info, "断网");
                return systemTime;
            }
            if (canIntranet && TryLinkIntranet(out systemTime))
            {
                runType = RunType.IntranetOnline;
                canIntranet = true;
                return systemTime;
            }
            Log.Write(Log.LogType.Info, "内网不通");
            if (TryLinkExtranet(out systemTime))
            {
                runType = RunType.ExtranetOnline;
                canIntranet = false;
                return systemTime;
            }
            Log.Write(Log.LogType.Info, "外网不通");
            runType = RunType.Offline;
            canIntranet = true;
            return systemTime;
        }
        /// <summary>
        /// 尝试连接内网
        /// </summary>
        /// <param name="systemTime"></param>
        /// <returns></returns>
        private static bool TryLinkIntranet(out string systemTime)
        {
            systemTime = string.Empty;
            string portalUrl = string.Empty;
            try
            {
                // Config failures are only logged. An empty address makes the probe return false
                // with no request, and _currentUrl is set only when a request is made.
                portalUrl = AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.PortalUri, true);
                Log.Write(Log.LogType.Info, portalUrl,"内网Portal地址");
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.Message);
            }
            return !string.IsNullOrEmpty(portalUrl) && TryLinkServerUrl(_currentUrl = portalUrl + "ClientApi/getCurrentTime", 5000, out systemTime);
        }
        /// <summary>
        /// 尝试连接外网
        /// </summary>
        /// <param name="systemTime"></param>
        /// <returns></returns>
        private static bool TryLinkExtranet(out string systemTime)
        {
            systemTime = string.Empty;
            string portalUrl = string.Empty;
            try
            {
                portalUrl = AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.PortalUri_WAN, true);
                Log.Write(Log.LogType.Info, portalUrl,"外网Portal地址");
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.Message);
            }
            return !string.IsNullOrEmpty(portalUrl) && TryLinkServerUrl(_currentUrl = portalUrl + "ClientApi/getCurrentTime", 5000, out systemTime);
        }


        public static bool TryLinkLocalPortal()
        {
            string systemTime;
            // Appends "getCurrentTime" directly to the local portal address, without the
            // "ClientApi/" segment used for the remote portals.
            return TryLinkServerUrl(_currentUrl = PortalUriHelper.ConfigPortalUrl + "getCurrentTime", 5000, out systemTime);
        }

        /// <summary>
        /// 尝试连接服务器
        /// </summary>
        /// <param name="url"></param>
        /// <param name="timeOut"></param>
        /// <param name="systemTime"></param>
        /// <returns></returns>
        public static bool TryLinkServerUrl(string url, int timeOut, out string systemTime)
        {
            // The result is the static CanLinkToService as left by Post and its callbacks, not a
            // value returned by Post. A missing network returns false without touching that flag.
            systemTime = string.Empty;
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                return false;
            }
            Post(url, timeOut, out systemTime);
            return CanLinkToService;
        }

        /// <summary>
        /// Registered as a one-shot wait on the request's async handle. On timeout it aborts the
        /// request, which makes EndGetResponse in RespCallback throw a WebException and record no
        /// link.
        /// </summary>
        private static void TimeoutCallback(object state, bool timedOut)
        {
            if (timedOut)
            {
                HttpWebRequest request = state as HttpWebRequest;
                Log.Write(Log.LogType.Info, state, "网络心跳超时：" + _currentUrl);
                if (request != null) request.Abort();
            }

        }


        private static void Post(string url, int timeOut, out string systemTime)
        {
            IsTryingLink = true;
            try
            {
                // Each probe gets a fresh event and a cleared time; the callbacks signal this
                // event through the static field.
                allDone = new AutoResetEvent(false);

                currentTime = null;
                // WebRequest.Create throws on a malformed URL. That, like any exception in this
                // try, is logged and counted as no link.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

                RequestState rs = new RequestState();
                rs.request = req;
                ThreadPool.RegisterWaitForSingleObject(req.BeginGetResponse(RespCallback, rs).AsyncWaitHandle, TimeoutCallback, req, timeOut, true);
                // Blocks until a callback signals, at most the timeout: a reply whose body stalls
                // after its headers is aborted and counts as no link.
                if (!allDone.WaitOne(timeOut))
                {
                    req.Abort();
                    throw new WebException(url, WebExceptionStatus.Timeout);
                }
                // rs.response is set only by a successful RespCallback. If that callback failed,
                // it is still null here and the resulting exception lands in the catch below.
                rs.response.Close();
                return;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex.StackTrace, "网络心跳异常：" + url);
                IsTryingLink = false;
                CanLinkToService = false;
                return;
            }
            finally
            {
                // Runs on every exit, so systemTime is whatever ReadCallBack had parsed by now, or
                // null.
                systemTime = currentTime;
            }

        }

        private static void RespCallback(IAsyncResult asynchronousResult)
        {
            try
            {

                // State of request is asynchronous.
                RequestState myRequestState = (RequestState)asynchronousResult.AsyncState;
                HttpWebRequest myHttpWebRequest2 = myRequestState.request;
                // Stores the response for Post to close and starts the first body read into the
                // state's buffer. Only WebException is handled here; on it the link is marked down
                // and Post is woken.
                myRequestState.response = (HttpWebResponse)myHttpWebRequest2.EndGetResponse(asynchronousResult);

                // Read the response into a Stream object.
                Stream responseStream = myRequestState.response.GetResponseStream();
                myRequestState.streamResponse = responseStream;

                // Begin reading the contents of the response.
                IAsyncResult asynchronousInputRead = responseStream.BeginRead(myRequestState.BufferRead, 0, BUFFER_SIZE, ReadCallBack, myRequestState);
                return;

            }
            catch (WebException ex)
            {
                Log.Write(Log.LogType.Info, ex.StackTrace, "网络心跳异常：" + _currentUrl);
                CanLinkToService = false;
                allDone.Set();
                IsTryingLink = false;
            }
        }

        private static void ReadCallBack(IAsyncResult asyncResult)
        {
            try
            {
                //读取服务器返回的内容
                RequestState myRequestState = (RequestState)asyncResult.AsyncState;
                Stream responseStream = myRequestState.streamResponse;
                // A positive count appends the bytes decoded as ASCII and schedules the next read;
                // zero means the body has ended.
                int read = responseStream.EndRead(asyncResult);


                // Append the data read and continue reading.
                if (read > 0)
                {

                    myRequestState.requestData.Append(Encoding.ASCII.GetString(myRequestState.BufferRead, 0, read));

                    responseStream.BeginRead(myRequestState.BufferRead, 0, BUFFER_SIZE, ReadCallBack, myRequestState);
                    return;
                }
                else
                {
                    // Only a body longer than one character is parsed as GetCurrentTimeResp JSON.
                    // A parse failure is caught below and marks the link down.
                    if (myRequestState.requestData.Length > 1)
                    {
                        currentTime = myRequestState.requestData.ToString().JsonToObject<GetCurrentTimeResp>().currentTime;
                    }
                    responseStream.Close();
                }
                // Reached only once the body has ended; the return after scheduling another read
                // skips it.
                CanLinkToService = true;
                return;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex.StackTrace, "网络心跳异常：" + _currentUrl);
                CanLinkToService = false;
            }
            finally
            {
                // Runs on every exit of the try, so IsTryingLink is cleared and allDone is
                // signalled after each completed read, not only the last.
                IsTryingLink = false;
                allDone.Set();
            }

        }

        static AutoResetEvent allDone;


        /// <summary>
        /// Used as the read count in BeginRead, so it must not exceed RequestState's buffer length,
        /// which is also 1024.
        /// </summary>
        const int BUFFER_SIZE = 1024;

        static string currentTime;


    }
    /// <summary>
    /// Carries one probe's request, response, stream, read buffer and accumulated text between the
    /// asynchronous callbacks.
    /// </summary>
    public class RequestState
    {
        // This class stores the State of the request.
        const int BUFFER_SIZE = 1024;
        public StringBuilder requestData;
        public byte[] BufferRead;
        public HttpWebRequest request;
        public HttpWebResponse response;
        public Stream streamResponse;
        public RequestState()
        {
            BufferRead = new byte[BUFFER_SIZE];
            requestData = new StringBuilder("");
            request = null;
            streamResponse = null;
        }
    }
}
