/*
 * Routes caching for server requests. Each request's runtime type selects a portal descriptor from
 * BusinessCore.ReqTypes, and CacheFactory turns that descriptor into a cache implementation.
 * ServerToCache stores a server response after a call. GetCache tries to answer a request locally,
 * either straight from a cache provider or, for non-update portals, through a visual cache
 * followed by file caching and queuing of a sync task on SubmitService. Portals flagged as not
 * needing a cache are skipped on write and answered with a built error response on read.
 */
using System.Dynamic;
using AddinService.Model.BusinessFramework;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.BusinessFramework.Filter;
using RalmeNix.BusinessFramework.Interface.Cache;
using RalmeNix.BusinessFramework.Local.Cache.Internal;
using RalmeNix.BusinessFramework.Local.Submit;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;
using AddinService.Model.BusinessModel;
using AddinService.Interface.Context;
namespace RalmeNix.BusinessFramework.Local.Cache
{
    /// <summary>
    /// 缓存服务
    /// </summary>
    internal static class CacheService
    {
        #region Server 响应数据缓存
        /// <summary>
        /// 服务器请求的数据缓存入库
        /// </summary>
        /// <typeparam name="TReq">请求的数据类型</typeparam>
        /// <typeparam name="TResp">响应的数据类型</typeparam>
        /// <param name="req">请求数据</param>
        /// <param name="resp">响应数据</param>
        internal static void ServerToCache<TReq, TResp>(TReq req, TResp resp)
            where TReq : IReqBase
            where TResp : IRespBase
        {
            // The lookup uses the runtime type of req, not TReq, so a derived request class needs
            // its own entry in ReqTypes.
            var portalInfo = BusinessCore.ReqTypes[req.GetType()];
            if (!portalInfo.IsNeedCache)
            {
                return;
            }

            // A null result means the portal's CacheType has no writer, and the response is simply
            // not stored.
            var iServerDataCache = CacheFactory.GetInstance().GetServerToCache(portalInfo);
            if (iServerDataCache == null)
            {
                return;
            }

            iServerDataCache.ServerToCache(portalInfo.PortalName, resp, req);
        }

        /// <summary>
        /// 服务器请求的数据缓存入库
        /// </summary>
        /// <param name="req">请求数据</param>
        /// <param name="resp">响应数据</param>
        internal static void ServerToCacheResource(string portalName, object resp, object req)
        {
            // Bypasses the factory: every call uses the plain ResourceCache and passes true for
            // isBookCache, whatever the portal's settings are.
            var iServerDataCache = new ResourceCache();
            iServerDataCache.ServerToCache(portalName, resp, req, true);
        }

        #endregion

        #region 获取缓存

        /// <summary>
        /// 优先从本地缓存中获取数据
        /// </summary>
        /// <typeparam name="TReq">请求的数据类型</typeparam>
        /// <typeparam name="TResp">响应的数据类型</typeparam>
        /// <param name="req">请求数据</param>
        /// <param name="resp">响应数据</param>
        /// <returns>true:从本地缓存中获取到数据, false:从服务器中获取数据</returns>
        internal static bool GetCache<TReq, TResp>(TReq req, out TResp resp, out string returnMsg, IContext context)
            where TReq : IReqBase
            where TResp : class, IRespBase
        {
            var portalInfo = BusinessCore.ReqTypes[req.GetType()];
            if (!portalInfo.IsNeedCache)
            {
                returnMsg = BaseBusiness.LanguageBiz.LanguageType == AddinService.Enum.LanguageType.zh_CN ? "该资源没有缓存，无法在离线状态下打开" : "The resource is not cached, and cannot be opened in the offline state."; 
                if (RemoteHelps.CurrentContext.Value.RunType != AddinService.Enum.RunType.Normal)
                {
                    returnMsg = BaseBusiness.LanguageBiz.LanguageType == AddinService.Enum.LanguageType.zh_CN ? "资源同步尚未完成，无法进行此操作" : "Resource synchronization is not complete, can not do this";
                }
                // The message is spliced into a hand-built JSON with resultCode -1, so callers
                // still get a response object to inspect; the offline text is replaced whenever
                // RunType is anything other than Normal.
                var errorJson = "{\"serverResult\":{\"resultCode\":" + -1 + ",\"resultMessage\":\"" + returnMsg + "\"}}";
                resp = JsonConvertUtils.JsonToObject<TResp>(errorJson);
                return false;
            }
            // Update portals read straight from the provider; every other sync type goes through
            // the visual cache, whose result is also post-processed and queued for syncing.
            if (portalInfo.SyncType == SyncType.Update)
            {
                ICacheProvider cacheProvider = CacheFactory.GetInstance().GetCacheProvider(portalInfo);
                if (cacheProvider != null)
                {
                    return cacheProvider.GetCache(req, out resp, out returnMsg);
                }
            }
            else
            {
                IVisualToCache visualToCache = CacheFactory.GetInstance().GetVisualToCache(portalInfo);
                if (visualToCache != null)
                {
                    // flag is captured first because the filtering, file caching and queuing below
                    // run whatever the visual cache returned, and the caller still gets that
                    // original result.
                    var flag = visualToCache.VisualToCache(req, out resp, out returnMsg);
                    RichTextFilter.FilterReq<TReq, TResp>(JsonConvertUtils.ObjToJson(req), resp);
                    new Md5FileCacheUtils().CacheFile(req, resp);
                    new NoneMd5FileCacheUtils().CacheFiles(req, resp);
                    // Storage catalog listings are answered locally without queuing a sync task.
                    if (portalInfo.ResoureType != InterfaceResoureType.StorageCatlogList)
                    {
                        SyncTask syncTask = BusinessUtils.GetBusinessQueue(req, resp, context);
                        SubmitService.Instance.Enqueue(syncTask);
                    }
                    return flag;
                }
            }
            // Reached when no provider or visual cache exists for the portal, including an Update
            // portal whose provider is null; the caller then gets false, a null response and an
            // empty message.
            returnMsg = string.Empty;
            resp = null;
            return false;
        }
        #endregion
    }
}
