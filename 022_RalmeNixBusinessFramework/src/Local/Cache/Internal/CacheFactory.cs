/*
 * Maps a portal descriptor to the cache class that serves it, with one method per role: writing
 * server responses, reading cached data directly, and reading through a visual cache. GetInstance
 * returns a new factory on each call, and every method returns a new cache object, so no state is
 * shared between lookups. Each method returns null when no class fits, and callers treat null as
 * no caching.
 */
using AddinService.Model.BusinessFramework;
using RalmeNix.BusinessFramework.Interface.Cache;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    /// <summary>
    /// 缓存工厂
    /// </summary>
    internal class CacheFactory
    {
        /// <summary>
        /// 获取一个工厂实例对象
        /// </summary>
        /// <returns></returns>
        public static CacheFactory GetInstance()
        {
            return new CacheFactory();
        }

        /// <summary>
        /// 获取从Server缓存数据到本地的实现类
        /// </summary>
        /// <param name="portalInfo">接口请求信息</param>
        /// <returns>从Server缓存数据到本地的实现类</returns>
        public IServerToCache GetServerToCache(ProtalInfo portalInfo)
        {
            // Unlike the other two methods, this one does not test IsNeedCache; CacheService
            // checks it before calling.
            switch (portalInfo.CacheType)
            {
                case CacheType.UserCache:
                    return new UserCache();

                case CacheType.ServerCache:
                    return new ServerCache();

                case CacheType.ResourceCache:
                    // Within ResourceCache the resource type picks a subclass, e.g. BookHotList
                    // gets BookHotCache, which turns edits into a fresh hot-list query; resource
                    // types that match none of the checks fall back to plain ResourceCache.
                    if (portalInfo.ResoureType == InterfaceResoureType.BookHotList)
                    {
                        return new BookHotCache();
                    }
                    if (portalInfo.ResoureType == InterfaceResoureType.StorageCatlogList)
                    {
                        return new StorageCatlogCache();
                    }
                    if (portalInfo.ResoureType == InterfaceResoureType.Resource)
                    {
                        return new StorageResourceCache();
                    }
                    if (portalInfo.ResoureType == InterfaceResoureType.Paper)
                    {
                        return new PaperCache();
                    }
                    return new ResourceCache();

                case CacheType.UserLogidCache:
                    return new UserLogidCache();

                default:
                    return null;
            }
        }

        /// <summary>
        /// 获取直接使用本地缓存的实现类
        /// </summary>
        /// <param name="portalInfo">接口请求信息</param>
        /// <returns>直接使用本地缓存的实现类</returns>
        public ICacheProvider GetCacheProvider(ProtalInfo portalInfo)
        {
            if (!portalInfo.IsNeedCache)
            {
                return null;
            }
            // The two portal-name checks run before the CacheType switch, so these portals get
            // their special providers whatever CacheType they carry.
            if (portalInfo.PortalName=="getTypeLevelLabelInfo")
            {
                return new QuestionTypeCache();
            }
            if (portalInfo.PortalName == "getPaperInfo")
            {
                return new PaperCache();
            }
            switch (portalInfo.CacheType)
            {
                case CacheType.UserCache:
                    return new UserCache();

                case CacheType.ServerCache:
                    return new ServerCache();

                case CacheType.ResourceCache:
                    return new ResourceCache();
                case CacheType.UserLogidCache:
                    return new UserLogidCache();
                // SearchList has a reader here but no writer in GetServerToCache.
                case CacheType.SearchList:
                    return new SearchList();
                default:
                    return null;
            }
        }

        /// <summary>
        /// 获取将数据可视化后再使用的本地缓存实现类
        /// </summary>
        /// <param name="portalInfo">接口请求信息</param>
        /// <returns>将数据可视化后再使用的本地缓存实现类</returns>
        public IVisualToCache GetVisualToCache(ProtalInfo portalInfo)
        {
            if (!portalInfo.IsNeedCache)
            {
                return null;
            }
            // Only ResourceCache and UserCache portals can be read through a visual cache;
            // ServerCache, UserLogidCache and any other type get null.
            switch (portalInfo.CacheType)
            {
                case CacheType.ResourceCache:
                    if (portalInfo.ResoureType == InterfaceResoureType.StorageCatlogList)
                    {
                        return new StorageCatlogCache();
                    }
                    else if(portalInfo.ResoureType == InterfaceResoureType.Paper)
                    {
                        return new PaperCache();
                    }
                    return new ResourceCache();
                case CacheType.UserCache:
                    return new UserCache();
            }
            return null;
        }
    }
}
