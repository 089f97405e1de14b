/*
 * Fetches the sync list and reports a success flag and the response through a callback.
 */
using System;
using RalmeNix.JsonModel.Cache.GetSyncList;

namespace AddinService.Interface.BusinessFramework
{
    public interface ISyncList
    {
        void GetSyncList(GetSyncListReq req, Action<bool, GetSyncListResp> callback);
    }
}
