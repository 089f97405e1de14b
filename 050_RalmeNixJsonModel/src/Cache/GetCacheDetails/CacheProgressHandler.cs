/*
 * Callback for cache progress, given a percent, the cache category, a CacheStruct and a running
 * size.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.Cache.GetCacheDetails
{
    public delegate void CacheProgressHandler(long percent, ManagedCacheType managedCacheType, CacheStruct cacheStruct, long currentTotalSize);
}
