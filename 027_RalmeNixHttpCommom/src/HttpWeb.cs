/*
 * Fetches a URL and returns its response body as a UTF-8 string, either through the OnDataComplete
 * callback (DoWork) or through out parameters (SyncDoWork). SetHttpInfo applies the proxy and,
 * when SetCredentials supplied both parts, a NetworkCredential. No method is set, so the request
 * uses HttpWebRequest's default GET. DoWork runs Check when BCheck is set and looks at BCutHttp
 * once, before sending.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using RalmeNix.HttpCommom.Language;
using MelroRex.LaunchUtils;
using RalmeNix.HttpCommom;

namespace RalmeNix.HttpCommom
{
    class HttpWeb : HttpBase
    {

        private string _credentialsKey;
        private string _credentialsValue;
        public HttpWeb(WebHeaderCollection headers, IWebProxy webProxy, bool canLinkServer)
            : base(headers, webProxy, canLinkServer)
        {
            base.NetPriority = NetPriority.PriorityNormal;
        }

        /// <summary>
        /// Both values must be non-empty for SetHttpInfo to attach credentials; otherwise the
        /// request is sent without them.
        /// </summary>
        public void SetCredentials(string key, string value)
        {
            _credentialsKey = key;
            _credentialsValue = value;
        }

        public override NetType GetNetType()
        {
            return NetType.HttpWeb;
        }
        /// <summary>
        /// Only the link flag is checked. On failure the callback gets the plain message rather
        /// than a JSON result, and no exception.
        /// </summary>
        protected override bool Check()
        {
            if (!CanLinkServer)
            {
                if (OnDataComplete != null)
                {
                    OnDataComplete(false, LanguageFactory.LanguageKeys.msg_LocalNetworkUnavailable, null);
                }
                base.WorkState = WorkState.Complete;
                return false;
            }
            return true;
        }

        protected override void SetHttpInfo(ref HttpWebRequest request)
        {
            request.Proxy = WebProxy;
            if (!string.IsNullOrEmpty(_credentialsKey) && !string.IsNullOrEmpty(_credentialsValue))
            {
                request.Credentials = new NetworkCredential(_credentialsKey, _credentialsValue);
            }
        }

        public override void DoWork()
        {
            if (BCheck && !Check())
            {
                return;
            }
            string returnValue = null;
            Exception exce = null;
            bool success = false;
            try
            {
                HttpWebRequest winc = WebRequest.Create(ServerUrl) as HttpWebRequest;
                SetHttpInfo(ref winc);
                // The return inside try still runs the finally block, so the caller receives false
                // with the stop message and a null exception, and the work is marked Complete.
                if (BCutHttp)
                {
                    winc.Abort();
                    returnValue = LanguageFactory.LanguageKeys.msg_StopHttpConnect;
                    return;
                }
                using (HttpWebResponse wpResponse = winc.GetResponse() as HttpWebResponse)
                {
                    using (Stream responseStream = wpResponse.GetResponseStream())
                    {
                        using (StreamReader sRead = new StreamReader(responseStream, Encoding.UTF8))
                        {
                            returnValue = sRead.ReadToEnd();
                            success = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an HTTP error status thrown by GetResponse, yields the
                // request-exception message followed by "！".
                returnValue = LanguageFactory.LanguageKeys.msg_RequestException + "！";
                exce = ex;
                Log.Write(Log.LogType.Error, "HttpWeb请求失败",
                          "serurl:" + ServerUrl +
                          "   " + ex, "HttpWeb.DoWork");
            }
            finally
            {

                // The finally block makes this the single report point for every path after Check:
                // success, cancellation and failure.
                if (OnDataComplete != null)
                {
                    OnDataComplete(success, returnValue, exce);
                }
                base.WorkState = WorkState.Complete;
            }

        }

        /// <summary>
        /// No Check or cancellation here. retVal is the body on success or the request-exception
        /// message on failure, and the return value tells which.
        /// </summary>
        public override bool SyncDoWork(out string retVal, out System.Exception ex)
        {
            ex = null;
            bool success;
            try
            {
                HttpWebRequest winc = WebRequest.Create(ServerUrl) as HttpWebRequest;
                SetHttpInfo(ref winc);
                using (HttpWebResponse wpResponse = winc.GetResponse() as HttpWebResponse)
                {
                    using (Stream responseStream = wpResponse.GetResponseStream())
                    {
                        using (StreamReader sRead = new StreamReader(responseStream, Encoding.UTF8))
                        {
                            retVal = sRead.ReadToEnd();
                            success = true;
                        }
                    }
                }
            }
            catch (Exception exce)
            {
                ex = exce;
                success = false;
                retVal = LanguageFactory.LanguageKeys.msg_RequestException + "！";

                Log.Write(Log.LogType.Error, "HttpWeb请求失败",
                          "serurl:" + ServerUrl +
                          "   " + exce, "HttpWeb.DoWork");
            }
            return success;
        }
    }
}
