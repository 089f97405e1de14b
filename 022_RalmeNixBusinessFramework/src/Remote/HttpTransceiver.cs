using System;
using AddinService.Model.BusinessFramework;
using AddinService.Model.BusinessModel;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.BusinessFramework.Filter;
using RalmeNix.BusinessFramework.Local.Cache;
using RalmeNix.HttpCommom;
using RalmeNix.BusinessFramework.Language;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessFramework.Remote
{
    /// <summary>
    /// Sends a request to its portal URL as a JSON body through 027 (getCurrentTime goes as a bare
    /// GET there) and turns the reply into the response model. A reply counts as a success when its
    /// resultCode is 0 or 200; a network failure comes back as the client's 10010 reply. The reply
    /// passes the module filter and the rich-text filter, and a successful reply of a portal marked
    /// IsNeedCache is stored in the local cache.
    /// </summary>
    internal class HttpTransceiver
    {
        /// <summary>
        /// Sends on the caller's thread. Without a link to the server nothing is sent and the reply
        /// is the 10010 one.
        /// </summary>
        public bool GetJsonData<TReq, TResp>(TReq req, string uri, out TResp resp, TransceiverFactor factor, bool canLink, out string returnMsg)
            where TReq : IReqBase
            where TResp : class, IRespBase
        {
            var portalInfo = BusinessCore.ReqTypes[req.GetType()];
            string json;
            if (!TeachModelFilter.IsFilter(portalInfo.PortalName, out json))
            {
                if (canLink)
                {
                    string xBussinessTime;
                    json = JsonHttpRequest.SendRequest(JsonConvertUtils.ObjToJson(req), uri, out xBussinessTime, factor.Headers, factor.WebProxy, portalInfo.IsFilterJsonLog);
                }
                else
                {
                    json = NetErrorJson(LanguageFactory.LanguageKeys.BusinessFramework_DonotHaveAccessToTheServer);
                }
            }
            return ToResp(req, portalInfo, json, out resp, out returnMsg);
        }

        /// <summary>
        /// Sends on the HTTP pool; the callback gets the result, the response and, on failure, the
        /// exception (or one carrying the reply's message).
        /// </summary>
        public void GetJsonData<TReq, TResp>(TReq req, string uri, Action<bool, TResp, Exception> callback, TransceiverFactor factor)
            where TReq : IReqBase
            where TResp : class, IRespBase
        {
            Send<TReq, TResp>(req, uri, factor, (result, resp, ex) =>
            {
                if (callback != null) callback(result, resp, ex);
            });
        }

        /// <summary>
        /// As above, the callback also getting reqSequence back.
        /// </summary>
        public void GetJsonData<TReq, TResp>(TReq req, string reqSequence, string uri, Action<bool, TResp, Exception, string> callback, TransceiverFactor factor)
            where TReq : IReqBase
            where TResp : class, IRespBase
        {
            Send<TReq, TResp>(req, uri, factor, (result, resp, ex) =>
            {
                if (callback != null) callback(result, resp, ex, reqSequence);
            });
        }

        /// <summary>
        /// Sends a queued task's saved JSON on the caller's thread (the queue's own), so queued tasks
        /// reach the server in their order. onComplete gets the response as a respType object.
        /// </summary>
        public void GetJsonData(SyncTask business, Type respType, string uri, Action<bool, object, SyncTask> onComplete, TransceiverFactor factor, bool canLink)
        {
            var portalInfo = BusinessCore.ReqTypes[Type.GetType(business.ReqModeType)];
            string json;
            if (canLink)
            {
                string xBussinessTime;
                json = JsonHttpRequest.SendRequest(business.ReqJson, uri, out xBussinessTime, factor.Headers, factor.WebProxy, portalInfo.IsFilterJsonLog);
            }
            else
            {
                json = NetErrorJson(LanguageFactory.LanguageKeys.BusinessFramework_DonotHaveAccessToTheServer);
            }

            object resp = null;
            var result = false;
            try
            {
                resp = JsonConvertUtils.JsonToObject(AfterRespFilter.Filter(json, portalInfo.Module), respType);
                var respBase = resp as IRespBase;
                result = respBase != null && IsSuccess(respBase.serverResult);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "HttpTransceiver.GetJsonData " + uri);
            }
            if (onComplete != null) onComplete(result, resp, business);
        }

        private void Send<TReq, TResp>(TReq req, string uri, TransceiverFactor factor, Action<bool, TResp, Exception> done)
            where TReq : IReqBase
            where TResp : class, IRespBase
        {
            var portalInfo = BusinessCore.ReqTypes[req.GetType()];
            TResp resp;
            string returnMsg;
            string json;
            if (TeachModelFilter.IsFilter(portalInfo.PortalName, out json))
            {
                ToResp(req, portalInfo, json, out resp, out returnMsg);
                done(false, resp, new Exception(returnMsg));
                return;
            }

            var http = HttpManager.GetInstance().CreateHttp(factor.Headers, factor.WebProxy, true, NetType.HttpJson, portalInfo.IsFilterJsonLog);
            http.SetParam(uri, null, JsonConvertUtils.ObjToJson(req));
            http.OnDataComplete = (sent, text, ex) =>
            {
                var result = ToResp(req, portalInfo, text, out resp, out returnMsg);
                done(result, resp, result ? null : ex ?? new Exception(returnMsg));
            };
            HttpManager.GetInstance().AddHttp(http);
        }

        /// <summary>
        /// Parses the reply; one without serverResult becomes the 10010 reply.
        /// </summary>
        private static bool ToResp<TReq, TResp>(TReq req, ProtalInfo portalInfo, string json, out TResp resp, out string returnMsg)
            where TReq : IReqBase
            where TResp : class, IRespBase
        {
            resp = null;
            try
            {
                json = AfterRespFilter.Filter(json, portalInfo.Module);
                resp = RichTextFilter.Filter<TResp>(json) as TResp ?? JsonConvertUtils.JsonToObject<TResp>(json);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "HttpTransceiver: reply of " + portalInfo.PortalName + " unreadable: " + json);
            }
            if (resp == null || resp.serverResult == null)
            {
                returnMsg = LanguageFactory.LanguageKeys.BusinessFramework_GetServerresultPropertyFailed + typeof(TResp).FullName;
                resp = JsonConvertUtils.JsonToObject<TResp>(NetErrorJson(returnMsg));
                return false;
            }

            returnMsg = resp.serverResult.resultMessage;
            if (!IsSuccess(resp.serverResult))
            {
                return false;
            }
            try
            {
                CacheService.ServerToCache(req, resp);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "HttpTransceiver: caching the reply of " + portalInfo.PortalName);
            }
            return true;
        }

        private static bool IsSuccess(ServerResult serverResult)
        {
            return serverResult != null && (serverResult.resultCode == ResultCodeEnum.SuccessCode || serverResult.resultCode == ResultCodeEnum.SuccessCode2);
        }

        private static string NetErrorJson(string message)
        {
            return "{\"serverResult\":{\"resultCode\":" + ResultCodeEnum.NetError + ",\"resultMessage\":\"" + message + "\"}}";
        }
    }
}
