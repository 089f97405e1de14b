/*
 * Builds a prepare-log detail response from a cached add or modify request, filling it with the
 * request's own data and the given server result. Both paths first fill an empty resourcesId from
 * clientCode on the cache object. They then create a GetPreparelogDetailInfoResp and copy
 * CreatorName into it. The add path turns the whole cache into a PrepareLogInfo through a JSON
 * round-trip, while the modify path takes the prepareLogInfo already held by an
 * UpdatePreparelogInfoReq.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface.Converters.Resource;
using RalmeNix.JsonModel.PrepareLog.GetPreparelogDetailInfo;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.PrepareLog.UpdatePreparelogInfo;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using Catalog = RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList.StorageCatalog;

namespace RalmeNix.JsonModel.PrepareLog.Converters
{
    /// <summary>
    /// The OperateConverter attribute marks this class as the converter for the PrepareLog resource
    /// type.
    /// </summary>
    [OperateConverter(ResoureType = InterfaceResoureType.PrepareLog)]
    class PrepareLogConverters : IAddDeleteModifyQueryConverter
    {
        /// <summary>
        /// 添加资源请求，转换为资源详情响应
        /// </summary>
        /// <param name="resourceCache"></param>
        /// <param name="serverResult"></param>
        /// <returns></returns>
        public IRespBase AddReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            // Add needs no handling of its own, so it hands the cache straight to the shared
            // conversion.
            return ResourceCacheToDetailsResp(resourceCache, serverResult);
        }




        /// <summary>
        /// 修改资源请求，转换为资源详情响应
        /// </summary>
        /// <param name="resourceCache"></param>
        /// <param name="serverResult"></param>
        /// <returns></returns>
        public IRespBase ModifyReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            // A null or empty resourcesId is replaced by clientCode on the cache instance itself,
            // so the caller's object keeps the new id after this returns.
            if (string.IsNullOrEmpty(resourceCache.resourcesId))
            {
                resourceCache.resourcesId = resourceCache.clientCode;
            }
            // The as-cast gives null for any other cache type, and the null-conditional below then
            // leaves prepareLogInfo null instead of throwing.
            UpdatePreparelogInfoReq req = resourceCache as UpdatePreparelogInfoReq;
            GetPreparelogDetailInfoResp resp = new GetPreparelogDetailInfoResp();
            resp.prepareLogInfo = req?.prepareLogInfo;

            resp.serverResult = serverResult;
            resp.CreatorName = resourceCache.CreatorName;
            resp.serverResult = serverResult;

            return resp;
        }


        /// <summary>
        /// 资源缓存转换为资源详情响应
        /// </summary>
        /// <param name="resourceCache"></param>
        /// <param name="serverResult"></param>
        private IRespBase ResourceCacheToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            if (string.IsNullOrEmpty(resourceCache.resourcesId))
            {
                resourceCache.resourcesId = resourceCache.clientCode;
            }
            // Serializing the cache and reading it back as PrepareLogInfo copies the values whose
            // JSON names match in both types, so no cast to a specific request class is needed on
            // this path.
            string json = JsonConvertUtils.ObjToJson(resourceCache, false);
            var prepareLogInfo = JsonConvertUtils.JsonToObject<QueryPrepareLogList.PrepareLogInfo>(json);

            GetPreparelogDetailInfoResp resp = new GetPreparelogDetailInfoResp();
            resp.prepareLogInfo = prepareLogInfo;
            resp.serverResult = serverResult;

            

            resp.CreatorName = resourceCache.CreatorName;
            resp.serverResult = serverResult;

            return resp;
        }
    }
}
