/*
 * Declares a generic request/response service with blocking and callback forms, each with an
 * isSynced flag defaulting to true.
 */
using System;
using AddinService.Interface.Context;
using RalmeNix.JsonModel.Interface;

namespace AddinService.Interface.BusinessFramework
{
    /// <summary>
    /// TReq is contravariant ("in"), so a service for a base request type can be used where a
    /// service for a derived request type is expected.
    /// </summary>
    public interface IService<in TReq, TResp>
        where TReq : IReqBase
        where TResp : IRespBase
    {
        bool GetJsonData(TReq req, out TResp resp, out string returnMsg, bool isSynced = true);

        bool GetJsonData(TReq req, out TResp resp, bool isSynced = true);

        void GetJsonData(TReq req, Action<bool, TResp, Exception> callback, bool isSynced = true);

        void GetJsonData(TReq req, string reqSequence, Action<bool, TResp, Exception, string> callback, bool isSynced = true);

        /// <summary>
        /// Unlike the other members, this one takes an IContext and has no isSynced flag.
        /// </summary>
        bool GetJsonDataSyncFromTransceiver(TReq req, IContext dataContext, out TResp resp, out string returnMsg);
    }
}
