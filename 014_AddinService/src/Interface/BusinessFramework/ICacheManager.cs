/*
 * Declares callback-based access to cache details and cache deletion. Each callback receives a
 * success flag and the typed response.
 */
using RalmeNix.JsonModel.Cache.DeleteCache;
using RalmeNix.JsonModel.Cache.GetCacheDetails;
using System;

namespace AddinService.Interface.BusinessFramework
{
    public interface ICacheManager
    {
        void GetCacheDetails(GetCacheDetailsReq req, Action<bool, GetCacheDetailsResp> callback);

        void DeleteCache(DeleteCacheReq req, Action<bool, DeleteCacheResp> callback);
    }
}
