/*
 * Serves cache-detail queries and cache deletion for ICacheManager by creating a new CacheManager
 * on each call and passing the request and callback straight to it, so results arrive only through
 * the callback.
 */
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessFramework.Local.Cache.Internal;
using RalmeNix.JsonModel.Cache.DeleteCache;
using RalmeNix.JsonModel.Cache.GetCacheDetails;
using System;

namespace RalmeNix.BusinessFramework.Services
{
    internal class CacheManagerService : ICacheManager
    {
        public void GetCacheDetails(GetCacheDetailsReq req, Action<bool, GetCacheDetailsResp> callback)
        {
            var cacheManager = new CacheManager();
            cacheManager.GetCacheDetails(req, callback);
        }

        public void DeleteCache(DeleteCacheReq req, Action<bool, DeleteCacheResp> callback)
        {
            var cacheManager = new CacheManager();
            // The interface's DeleteCache maps to CacheManager.DeleteCacheDetails.
            cacheManager.DeleteCacheDetails(req, callback);
        }
    }
}
