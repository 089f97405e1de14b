/*
 * Answers typed JSON requests from the local cache. Every overload delegates to
 * CacheService.GetCache, either returning its result directly or running it through
 * AsyncInvokeUtils.Invoke and handing the outcome to a callback.
 */
using System;
using AddinService.Interface.Context;
using RalmeNix.BusinessFramework.Local.Cache;
using RalmeNix.JsonModel.Interface;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessFramework.Local
{
    internal class DBTransceiver
    {
        /// <summary>
        /// In the synchronous form, the bool, resp and returnMsg are exactly what GetCache
        /// produced.
        /// </summary>
        public virtual bool GetJsonData<TReq, TResp>(TReq req, out TResp resp, out string returnMsg, IContext context = null)
            where TReq : IReqBase
            where TResp : class,IRespBase
        {
            return CacheService.GetCache(req, out resp, out returnMsg, context); 
        }


        public virtual void GetJsonData<TReq, TResp>(TReq req, Action<bool, TResp, Exception> callBack, IContext context = null)
            where TReq : IReqBase
            where TResp : class,IRespBase
        {

            // The cache message is dropped and the exception argument is always null. If GetCache
            // throws, it is not caught here and the callback does not run.
            AsyncInvokeUtils.Invoke(delegate()
            {
                TResp resp;
                string returnMsg;
                bool result = CacheService.GetCache(req, out resp, out returnMsg, context);
                if (callBack != null) callBack(result, resp, null);
            });
        }
        public virtual void GetJsonData<TReq, TResp>(TReq req, string reqSequence, Action<bool, TResp, Exception, string> callBack, IContext context = null)
            where TReq : IReqBase
            where TResp : class,IRespBase
        {

            AsyncInvokeUtils.Invoke(delegate()
            {
                TResp resp;
                string returnMsg;
                bool result = CacheService.GetCache(req, out resp, out returnMsg, context);
                // reqSequence is passed back unchanged so each reply can be paired with its
                // request.
                if (callBack != null) callBack(result, resp, null, reqSequence);
            });
        }

    }
}
