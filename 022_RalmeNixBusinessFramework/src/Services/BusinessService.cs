/*
 * Sends typed requests either to the remote server over HTTP or to a local database, wrapping both
 * transceivers behind IService. The three network overloads share one rule: in offline run mode,
 * or when isSynced is false, no request is made and a canned failure response is produced instead.
 * Otherwise each overload builds the portal URI, headers and proxy from a fresh
 * HttpTransceiverHelper and hands them to HttpTransceiver. The result then comes back either
 * synchronously as a return value or asynchronously through a callback. The database path skips
 * the offline check and goes straight to DBTransceiver with the caller's context.
 */
using AddinService.Enum;
using RalmeNix.BusinessFramework.Local;
using RalmeNix.BusinessFramework.Remote;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.Interface;
using MelroRex.LaunchUtils;
using System;
using AddinService.Interface.Context;
using AddinService.Interface.BusinessFramework;

namespace RalmeNix.BusinessFramework.Services
{
    /// <summary>
    /// 业务处理服务
    /// </summary>
    /// <typeparam name="TReq"></typeparam>
    /// <typeparam name="TResp"></typeparam>
    internal class BusinessService<TReq, TResp> : IService<TReq, TResp>
        where TReq : IReqBase
        where TResp : class, IRespBase
    {
        #region 引用对象
        /// <summary>
        /// Both transceivers are created with the service instance and reused by every call on it.
        /// </summary>
        readonly HttpTransceiver _remoteTransceiver = new HttpTransceiver();
        readonly DBTransceiver _dbTransceiver = new DBTransceiver();
        #endregion

        #region 接口实现
        /// <summary>
        /// 同步方式发送请求
        /// </summary>
        /// <param name="req">请求的数据</param>
        /// <param name="resp">返回的数据</param>
        /// <param name="returnMsg">返回的消息</param>
        /// <param name="isSynced">是否同步</param>
        /// <returns>是否正常返回数据</returns>
        public bool GetJsonData(TReq req, out TResp resp, out string returnMsg, bool isSynced = true)
        {
            //离线模式或者非同步数据，直接返回提示网络不佳
            if (CurrentContext.Value.RunType == RunType.Offline || isSynced == false)
            {
                // Returns false with the canned offline response and message, without touching the
                // network.
                return OfflineResp(out resp, out returnMsg);
            }

            //创建请求
            var helper = new HttpTransceiverHelper();
            var serverLinkUri = helper.GetPortalUri(req);
            var factor = new TransceiverFactor
            {
                Headers = helper.GetHttpHeader(req),
                WebProxy = helper.GetHttpProxy()
            };
            // Only the synchronous path hands CanLinkToServer on to the transceiver; the
            // asynchronous overloads call without it.
            var canLink = helper.CanLinkToServer;

            return _remoteTransceiver.GetJsonData(req, serverLinkUri, out resp, factor, canLink, out returnMsg);
        }

        /// <summary>
        /// 同步方式发送请求
        /// </summary>
        /// <param name="req">请求的数据</param>
        /// <param name="resp">返回的数据</param>
        /// <param name="isSynced">是否同步</param>
        /// <returns>是否正常返回数据</returns>
        public bool GetJsonData(TReq req, out TResp resp, bool isSynced = true)
        {
            string returnMsg;
            // The message is discarded; callers that need it use the overload with returnMsg.
            return GetJsonData(req, out resp, out returnMsg, isSynced);
        }

        /// <summary>
        /// 异步方式发送请求
        /// </summary>
        /// <param name="req">请求的数据</param>
        /// <param name="callback">回调方法</param>
        /// <param name="isSynced">是否同步</param>
        public void GetJsonData(TReq req, Action<bool, TResp, Exception> callback, bool isSynced = true)
        {
            //离线模式或者非同步数据，直接返回提示网络不佳
            if (CurrentContext.Value.RunType == RunType.Offline || isSynced == false)
            {
                string returnMsg;
                TResp resp;
                // The callback receives false, the parsed offline response and an Exception whose
                // message is the offline text, so callers can read either one.
                OfflineResp(out resp, out returnMsg);
                if (callback != null)
                {
                    callback(false, resp, new Exception(returnMsg));
                }
                return;
            }
            //创建请求
            var helper = new HttpTransceiverHelper();
            var serverLinkUri = helper.GetPortalUri(req);
            var factor = new TransceiverFactor
            {
                Headers = helper.GetHttpHeader(req),
                WebProxy = helper.GetHttpProxy()
            };
            _remoteTransceiver.GetJsonData(req, serverLinkUri, callback, factor);
        }

        /// <summary>
        /// 异步方式发送请求
        /// </summary>
        /// <param name="req">请求的数据</param>
        /// <param name="reqSequence">回调方法参数</param>
        /// <param name="callback">回调方法</param>
        /// <param name="isSynced">是否同步</param>
        public void GetJsonData(TReq req, string reqSequence, Action<bool, TResp, Exception, string> callback, bool isSynced = true)
        {
            //离线模式或者非同步数据，直接返回提示网络不佳
            if (CurrentContext.Value.RunType == RunType.Offline || isSynced == false)
            {
                string returnMsg;
                TResp resp;
                OfflineResp(out resp, out returnMsg);
                if (callback != null)
                {
                    // reqSequence is handed back unchanged to the callback on both the offline and
                    // network paths, so the caller can match each answer to its request.
                    callback(false, resp, new Exception(returnMsg), reqSequence);
                }
                return;
            }
            //创建请求
            var helper = new HttpTransceiverHelper();
            var serverLinkUri = helper.GetPortalUri(req);
            var factor = new TransceiverFactor
            {
                Headers = helper.GetHttpHeader(req),
                WebProxy = helper.GetHttpProxy()
            };
            _remoteTransceiver.GetJsonData(req, reqSequence, serverLinkUri, callback, factor);
        }

        /// <summary>
        /// 在事务中同步数据
        /// </summary>
        /// <param name="req">请求的数据</param>
        /// <param name="dataContext">数据库事物对象</param>
        /// <param name="resp">返回的数据</param>
        /// <param name="returnMsg">返回的消息</param>
        /// <returns>是否正常返回数据</returns>
        public bool GetJsonDataSyncFromTransceiver(TReq req, IContext dataContext, out TResp resp, out string returnMsg)
        {
            // Runs inside the given data context and ignores the run mode and isSynced checks used
            // by the network overloads.
            return _dbTransceiver.GetJsonData(req, out resp, out returnMsg, dataContext);
        }
        #endregion

        #region 功能函数
        private bool OfflineResp(out TResp resp, out string returnMsg)
        {
            returnMsg = "无法连接至服务器";
            // Builds JSON with a serverResult holding the fixed code 10010 and the message, then
            // parses it into TResp, so resp is built from that payload rather than left unset; the
            // method always returns false.
            string result = "{\"serverResult\":{\"resultCode\":" + 10010 + ",\"resultMessage\":\"" + returnMsg + "\"}}";
            resp = JsonConvertUtils.JsonToObject<TResp>(result);
            return false;
        }
        #endregion
    }
}
