/*
 * Sends a JSON request and hands back the response text. DoWork validates through Check when
 * BCheck is set, picks GET or POST from the URL, writes the UTF-8 body and reads the reply. It
 * ends by calling OnDataComplete and marking WorkState Complete, and turns failures into a
 * serverResult JSON string. SyncDoWork runs the same exchange without Check, cancel or callbacks,
 * returning the text through retVal. Both log the sent and received bodies with timing, and blank
 * the bodies when log filtering is on.
 */
using RalmeNix.HttpCommom.Language;
using MelroRex.LaunchUtils;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;

namespace RalmeNix.HttpCommom
{
    internal class HttpJson : HttpBase
    {
        private byte[] _postData;
        private bool _isFilterJsonLog;

        /// <summary>
        /// PriorityHigh is what HttpManager.AddHttp maps to its highest work item priority for this
        /// type. IsFilterJsonLog blanks request and response bodies in every log entry.
        /// </summary>
        public HttpJson(WebHeaderCollection headers, IWebProxy webProxy, bool canLinkServer,bool IsFilterJsonLog=false)
            : base(headers, webProxy, canLinkServer)
        {
            NetPriority = NetPriority.PriorityHigh;
            _isFilterJsonLog = IsFilterJsonLog;
        }

        public override NetType GetNetType()
        {
            return NetType.HttpJson;
        }

        /// <summary>
        /// DoWork calls this only when BCheck is set. Failures pass both a JSON envelope and a new
        /// Exception to OnDataComplete.
        /// </summary>
        protected override bool Check()
        {
            if (BCheck)
            {

                if (!CanLinkServer)
                {
                    var json = "{\"serverResult\":{\"resultCode\":10010,\"resultMessage\":\"" + LanguageFactory.LanguageKeys.msg_LocalNetworkUnavailable + "\"}}";
                    if (OnDataComplete != null)
                    {
                        OnDataComplete(false, json, new Exception(LanguageFactory.LanguageKeys.msg_LocalNetworkUnavailable + "?"));
                    }
                    WorkState = WorkState.Complete;
                    return false;
                }

                if (string.IsNullOrEmpty(ServerUrl))
                {
                    var json = "{\"serverResult\":{\"resultCode\":10010,\"resultMessage\":\"服务器地址为空?\"}}";
                    if (OnDataComplete != null)
                    {
                        OnDataComplete(false, json, new Exception("服务器地址为空?"));
                    }
                    WorkState = WorkState.Complete;
                    return false;
                }

                // A null body becomes empty so that Encoding.UTF8.GetBytes in DoWork receives a
                // string. With BCheck off nothing normalizes it, so JsonBody must then be
                // non-null.
                if (JsonBody == null)
                {
                    JsonBody = "";
                }
            }
            return true;
        }

        /// <summary>
        /// Example: any URL containing getCurrentTime, anywhere including the query, goes out as a
        /// GET with no body; every other URL is POSTed. The match is case-sensitive.
        /// </summary>
        private static bool HasToBeGetPortal(string url)
        {
            return url.Contains("getCurrentTime");
        }

        /// <summary>
        /// Accept, user agent, content type and a fresh CookieContainer are likewise set only for
        /// POST; Method and both timeouts are set on every request. DoWork and SyncDoWork assign
        /// StrHttpMethod just before calling this, replacing any value a caller set.
        /// </summary>
        protected override void SetHttpInfo(ref HttpWebRequest request)
        {
            //Proxy and WebHeaders are only set for the POST method.
            if (Equals(StrHttpMethod, "POST"))
            {
                request.Proxy = WebProxy;
                request.Headers = WebHeaders;
                request.Accept = "*/*";
                request.AllowAutoRedirect = true;
                request.KeepAlive = false;
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";
                var cookieCollection = new CookieContainer();
                request.CookieContainer = cookieCollection;
                request.ContentType = "application/json; charset=UTF-8";
            }
            request.Method = StrHttpMethod;
            request.Timeout = Timeout;
            request.ReadWriteTimeout = ReadWriteTimeout;
        }

        public override void DoWork()
        {
            if (BCheck && !Check())
            {
                return;
            }

            var request = (WebRequest.Create(ServerUrl) as HttpWebRequest);

            var isGetMethod = HasToBeGetPortal(ServerUrl);
            StrHttpMethod = (isGetMethod) ? "GET" : "POST";
            SetHttpInfo(ref request);

            var sw = new Stopwatch();
            sw.Start();
            Log.WriteJsonLog(Log.JsonLogType.Send, ServerUrl, _isFilterJsonLog ? string.Empty : JsonBody, "", FID);

            // For GET the bytes are computed but never sent.
            _postData = Encoding.UTF8.GetBytes(JsonBody);
            if (!isGetMethod)
            {
                request.ContentLength = _postData.Length;
            }

            String newjson = null;
            Exception ex = null;
            bool bSucceed = false;
            try
            {
                if (!isGetMethod)
                {
                    request.GetRequestStream().Write(_postData, 0, _postData.Length);
                }

                // Cancel is checked once, after the body is sent and before waiting for the reply.
                // The return still runs finally, so OnDataComplete receives false, this stop
                // envelope and a null exception.
                if (BCutHttp)
                {
                    var json = "{\"serverResult\":{\"resultCode\":10010,\"resultMessage\":\"" + LanguageFactory.LanguageKeys.msg_StopHttpConnect + "\"}}";
                    request.Abort();
                    newjson = json;
                    WorkState = WorkState.Complete;
                    return;
                }

                using (var myWebRes = request.GetResponse() as HttpWebResponse)
                {
                    using (Stream output = myWebRes.GetResponseStream())
                    {
                        // Custom response header, passed to BussinessTimeUpdate before the body is
                        // read.
                        var bTime = myWebRes.Headers["X-Bussiness-Time"];
                        if (!string.IsNullOrEmpty(bTime))
                        {
                            if (BussinessTimeUpdate != null)
                                BussinessTimeUpdate(bTime);
                        }

                        using (var reader = new StreamReader(output, Encoding.UTF8))
                        {
                            newjson = reader.ReadToEnd();
                            bSucceed = true;
                            // The elapsed time covers sending, waiting and reading the whole
                            // response.
                            sw.Stop();
                            Log.WriteJsonLog(Log.JsonLogType.Revc, ServerUrl, _isFilterJsonLog ? string.Empty : newjson, "(post)耗时: " + sw.ElapsedMilliseconds + " ms", FID);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                sw.Stop();
                // Errors become the same serverResult envelope shape the failure paths use, so
                // callers can parse the message the same way; the exception is passed alongside.
                newjson = "{\"serverResult\":{\"resultCode\":10010,\"resultMessage\":\"" + LanguageFactory.LanguageKeys.msg_RequestException + "\"}}";
                ex = e;
                Log.Write(Log.LogType.Error, "HttpJson请求失败", "serurl:" + ServerUrl + "   jsonBody:" + (_isFilterJsonLog ? string.Empty : JsonBody) + "   " + e, "HttpJson.DoWork");
            }
            finally
            {
                // Runs on success, exception and cancel alike, so each DoWork that reaches the try
                // ends with one OnDataComplete call.
                if (OnDataComplete != null)
                    OnDataComplete(bSucceed, newjson, ex);

                WorkState = WorkState.Complete;
            }
        }

        /// <summary>
        /// Unlike DoWork, this skips Check, so CanLinkServer and an empty ServerUrl are not tested.
        /// There is no cancel check, no OnDataComplete and no WorkState change, and a null JsonBody
        /// is sent as empty. On failure retVal is plain message text, not a JSON envelope.
        /// </summary>
        public override bool SyncDoWork(out string retVal, out Exception ex)
        {
            ex = null;
            var request = (WebRequest.Create(ServerUrl) as HttpWebRequest);

            var isGetMethod = HasToBeGetPortal(ServerUrl);
            StrHttpMethod = (isGetMethod) ? "GET" : "POST";
            SetHttpInfo(ref request);

            var sw = new Stopwatch();
            sw.Start();
            Log.WriteJsonLog(Log.JsonLogType.Send, ServerUrl, _isFilterJsonLog ? string.Empty : JsonBody, "", FID);

            _postData = Encoding.UTF8.GetBytes(JsonBody ?? "");
            if (!isGetMethod)
            {
                request.ContentLength = _postData.Length;
            }

            var bSucceed = false;
            try
            {
                if (!isGetMethod)
                {
                    request.GetRequestStream().Write(_postData, 0, _postData.Length);
                }
                using (var myWebRes = request.GetResponse() as HttpWebResponse)
                {
                    using (Stream output = myWebRes.GetResponseStream())
                    {
                        var bTime = myWebRes.Headers["X-Bussiness-Time"];
                        if (!string.IsNullOrEmpty(bTime))
                        {
                            if (BussinessTimeUpdate != null)
                                BussinessTimeUpdate(bTime);
                        }
                        using (var reader = new StreamReader(output, Encoding.UTF8))
                        {
                            retVal = reader.ReadToEnd();
                            bSucceed = true;
                            sw.Stop();
                            Log.WriteJsonLog(Log.JsonLogType.Revc, ServerUrl, _isFilterJsonLog ? string.Empty : retVal, "(post)耗时: " + sw.ElapsedMilliseconds + " ms", FID);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                sw.Stop();
                bSucceed = false;
                retVal = LanguageFactory.LanguageKeys.msg_RequestException + "！";
                Log.Write(Log.LogType.Error, "HttpJson请求失败", "serurl:" + ServerUrl + "   jsonBody:" + (_isFilterJsonLog ? string.Empty : JsonBody) + "   " + e, "HttpJson.DoWork");
                ex = e;
            }
            return bSucceed;
        }
    }
}
