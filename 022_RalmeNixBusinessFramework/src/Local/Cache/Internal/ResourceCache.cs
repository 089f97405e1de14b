/*
 * Keeps an offline copy of server resources and answers requests from it. Each copy is a JSON file
 * under the JSON directory, plus a database record through ResourceAccess. Requests and responses
 * carry a PortalAttribute that gives the operation, the resource type and which property holds the
 * cached entity; GetResourceCaches reads that property by reflection. ServerToCache stores data
 * from a request/response pair, and VisualToCache caches a request without a server response,
 * giving it local ids. GetCache reads the JSON back, while FilterReq, GetDetailResp(SyncTask) and
 * Update clear local ids before a sync task is replayed and rewrite the cached JSON afterwards.
 */
using AddinService.Enum;
using AddinService.Model.BusinessModel;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.BusinessFramework.Interface.Cache;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.DBCommon;
using RalmeNix.DBCommon.Resource;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Interface.Converters.Resource;
using RalmeNix.JsonModel.MindMap.getMindMapDetail;
using RalmeNix.JsonModel.Paper.AddMyPaper;
using RalmeNix.JsonModel.PrepareLesson.AddBatchPrepareLesson;
using RalmeNix.JsonModel.PrepareLog.GetPreparelogDetailInfo;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.ResourceOperate.deleteMyContent;
using RalmeNix.JsonModel.Vote.AddVote;
using MelroRex.LaunchUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    /// <summary>
    /// 套件缓存类
    /// </summary>
    internal class ResourceCache : IServerToCache, ICacheProvider, IVisualToCache, IUpdateCache
    {

        /// <summary>
        /// The language is read once, when the instance is built. GetCache pastes this text
        /// unescaped into a JSON string, so it must contain no double quotes or backslashes.
        /// </summary>
        internal string NotCache = LanguageBiz.LanguageType == LanguageType.zh_CN ? "该资源没有缓存，无法在离线状态下打开" : "The resource is not cached, and cannot be opened in the offline state.";
        /// <summary>
        /// GetCache uses this message in place of NotCache when the request's subContentType equals
        /// SubContentTypeEnum._20009.
        /// </summary>
        internal string CannotOfflineView = LanguageBiz.LanguageType == LanguageType.zh_CN ? "此类资源不支持离线浏览 " : "Such resources do not support offline browsing";

        #region 缓存相关
        /// <summary>
        /// Builds a success response (resultCode 0) for an offline add, modify or delete. For each
        /// key it collects resourcesId, or clientCode when resourcesId is empty, and passes the
        /// list to IOfflineResp.OfflineResp. Null items are skipped. Example: keys {resourcesId "",
        /// clientCode "L1"} and {resourcesId "R2"} yield ["L1", "R2"].
        /// </summary>
        private void GetOfflineResp<TResp, TResource>(IEnumerable<TResource> resourceCaches,out TResp resp,out string returnMsg)
            where TResp : IRespBase
            where TResource : IResourceKey
        {
            // TResp needs a public parameterless constructor, or Activator.CreateInstance throws.
            resp = Activator.CreateInstance<TResp>();
            resp.serverResult = new ServerResult() { resultCode = 0, resultMessage = string.Empty };
            returnMsg = string.Empty;
            var offlineList = new List<string>();
            foreach (var item in resourceCaches)
            {
                var key = item as IResourceKey;
                if (key != null)
                {
                    var id = string.IsNullOrEmpty(key.resourcesId) ? key.clientCode : key.resourcesId;
                    offlineList.Add(id);
                }
            }
            // A response type without IOfflineResp gets only the success ServerResult and no id
            // list.
            var offlineResp = resp as IOfflineResp;
            if(offlineResp != null)
            {
                offlineResp.OfflineResp(offlineList);
            }

        }
        /// <summary>
        /// 判断该方法是否需要缓存
        /// </summary>
        /// <param name="req"></param>
        /// <param name="resp"></param>
        /// <returns></returns>
        protected PortalAttribute IsLegal<TReq, TResp>(TReq req, out TResp resp, out string returnMsg) where TResp : IRespBase
        {
            //需要缓存则返回 非空属性 否则返回Resp对象
            var respType = typeof(TResp);
            // Only concrete response types that implement IOfflineResp can be answered offline.
            // GetInterface matches the interface by its simple name.
            if (respType.GetInterface(typeof(IOfflineResp).Name) != null && !respType.IsAbstract)
            {
                // The request must carry a PortalAttribute. It is then accepted when a converter
                // is registered for its resource type, when the operation is Delete, or when the
                // resource type is Vote.
                var attr = PortalAttribute.GetCachePropertyName(req);
                if (attr != null)
                {
                    //含有对应的操作转换器
                    if (BusinessCore.OperateConverters.ContainsKey(attr.ResoureType) || attr.OperateType == ResourceOperateType.Delete || attr.ResoureType == InterfaceResoureType.Vote)
                    {
                        // On success resp stays default, which is null for reference types.
                        // VisualCacheResource or VisualDeleteResource fills it later through
                        // GetOfflineResp.
                        resp = default(TResp);
                        returnMsg = string.Empty;
                        return attr;
                    }
                }
            }
            // Every rejected case ends here: the caller gets a response with resultCode -1 and the
            // localized message, and the null return means the request cannot be handled offline.
            resp = Activator.CreateInstance<TResp>();
            resp.serverResult = new ServerResult() { resultCode = -1 };
            resp.serverResult.resultMessage = LanguageBiz.LanguageType == LanguageType.zh_CN ? "该功能暂不支持离线" : "This feature is not supported for offline";
            returnMsg = LanguageBiz.LanguageType == LanguageType.zh_CN ? "该功能暂不支持离线" : "This feature is not supported for offline";
            return null;
        }
        /// <summary>
        /// 缓存数据
        /// </summary>
        /// <param name="portalName"></param>
        /// <param name="resourceId"></param>
        /// <param name="resourceCache"></param>
        /// <param name="jsonObject"></param>
        private void CacheResource(string portalName, string resourceId, IResourceCache resourceCache, object jsonObject)
        {
            // One folder per portal name under the JSON directory. The path is joined with a
            // backslash, and CacheResource, GetCache and Update all build the same shape of path.
            var jsonDir = JsonUtils.GetJsonDir() + portalName + "\\";
            if (!System.IO.Directory.Exists(jsonDir))
            {
                System.IO.Directory.CreateDirectory(jsonDir);
            }
            // When NonEssentialSaveResource returns true, the method stops at once and no JSON
            // file is written.
            var resourceAccess = new ResourceAccess();
            //保存不重要的资源
            if (resourceAccess.NonEssentialSaveResource(resourceCache, CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, portalName))
            {
                return;
            }
            // The file name is resourceId followed straight by subContentType, with no separator.
            // For example, id "R2" and subtype "3001" give "R23001.json". GetCache and Update
            // rebuild this same name, so the scheme must change in all three places together.
            var jsonPath = jsonDir + resourceId + resourceCache.subContentType + ".json";
            // The JSON file is written whether or not the entity can be queried.
            JsonHelper.SaveObject(jsonPath, jsonObject);

            // Only queryable entities get a database record pointing at jsonPath. For
            // non-queryable ones GetCache rebuilds the path from the request id and subtype
            // instead.
            if (resourceCache.isCanQuery)
            {
                resourceCache.jsonPath = jsonPath;
                resourceAccess.SaveResource(resourceCache, CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, portalName);
            }
        }
        /// <summary>
        /// 设置一些通用的属性
        /// </summary>
        /// <param name="resourceCache"></param>
        /// <param name="serverToCacheQuery"></param>
        /// <param name="portalName"></param>
        private void SetDefaultValue(IResourceCache resourceCache, bool serverToCacheQuery = false, string portalName = null)
        {
            // Only empty fields are filled, so values already on the entity win. Creator defaults
            // come from the current login user, so a user must be logged in.
            if (string.IsNullOrEmpty(resourceCache.creatorId))
            {
                resourceCache.creatorId = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount;
            }
            if (string.IsNullOrEmpty(resourceCache.CreatorName))
            {
                resourceCache.CreatorName = CurrentContext.Value.CurrentLoginUser.UserInfo.userName;
            }
            if (string.IsNullOrEmpty(resourceCache.shareRange))
            {
                resourceCache.shareRange = EnumUtils.EnumToString(ShareingEnum.Private);
            }
            if (string.IsNullOrEmpty(resourceCache.lastUpdateTime))
            {
                // When caching a query for these two portal names, an empty lastUpdateTime gets a
                // fixed early timestamp instead of the current time. Every other caller gets the
                // current time.
                if (serverToCacheQuery && (portalName == "getStorageResourcesList"|| portalName == "getBookHotList"))
                {
                    resourceCache.lastUpdateTime = "1700-01-01 01:01:01";
                }
                else
                {
                    // Local time in "yyyy-MM-dd HH:mm:ss", the same format VisualCacheResource
                    // uses when it stamps a Modify.
                    resourceCache.lastUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
        }
        /// <summary>
        /// 获取详情的Resp
        /// </summary>
        /// <param name="resourceCache"></param>
        /// <returns></returns>
        private IRespBase GetDetailResp(IResourceCache resourceCache,InterfaceResoureType resoureType,ResourceOperateType operateType)
        {

            // The converter is looked up by resource type without a check, so callers must pass a
            // type registered in BusinessCore.OperateConverters. A new converter instance is
            // created on each call.
            var converter = (Activator.CreateInstance(BusinessCore.OperateConverters[resoureType])) as IAddDeleteModifyQueryConverter;
            var result = new ServerResult() { resultCode = 0, resultMessage = string.Empty };
            IRespBase detailResp;
            // Only Add uses AddReqToDetailsResp. Every other operation, including Modify, goes
            // through ModifyReqToDetailsResp.
            if (operateType == ResourceOperateType.Add)
            {
                detailResp = converter.AddReqToDetailsResp(resourceCache, result);
            }
            else
            {
                detailResp = converter.ModifyReqToDetailsResp(resourceCache, result);
            }
            return detailResp;
        }


        /// <summary>
        /// 可视化缓存 资源类型 Add and Modify 
        /// </summary>
        /// <typeparam name="TReq"></typeparam>
        /// <typeparam name="TResp"></typeparam>
        /// <param name="req"></param>
        /// <param name="resp"></param>
        /// <returns></returns>
        protected bool VisualCacheResource<TReq, TResp>(TReq req, out TResp resp, PortalAttribute portalAttribute, out string returnMsg, Action<IRespBase> afterGetDetailResp) where TReq : IReqBase where TResp : IRespBase
        {
            // Pulls the entities out of the request using the attribute's property name or list
            // flag.
            var resourceCaches = GetResourceCaches<IResourceCache>(req, portalAttribute);
            if (resourceCaches != null)
            {
                foreach (var resourceCache in resourceCaches)
                {
                    // An entity without subContentType aborts the whole batch with false and a
                    // default resp. Entities earlier in the list have already been cached by then.
                    if (string.IsNullOrEmpty(resourceCache.subContentType))
                    {
                        Log.Write(Log.LogType.Debug, "resourece Info is wrong");
                        resp = default(TResp);
                        returnMsg = string.Empty;
                        return false;
                    }
                    var changeLocalId = false;
                    // A new entity with no id gets a fresh local id, used for both clientCode and
                    // resourcesId, plus a matching resource code. The cache is keyed by that id,
                    // and changeLocalId makes the ids be cleared from the request object after
                    // caching.
                    if (string.IsNullOrEmpty(resourceCache.resourcesId))
                    {
                        resourceCache.clientCode = LocalResourceUtils.GetNewLocalResourceId();
                        resourceCache.resourcesId = resourceCache.clientCode;
                        resourceCache.resourceCode = LocalResourceUtils.GetNewLocalResourceCode(resourceCache.clientCode);
                        changeLocalId = true;
                    }
                    else if (LocalResourceUtils.IsLocalResource(resourceCache.resourcesId) && string.IsNullOrEmpty(resourceCache.clientCode))
                    {
                        // The entity already has a local id but no clientCode, so clientCode takes
                        // that id. For an Add of any resource type other than Vote, ATTACHMENT or
                        // BLACK_BOAD, resourcesId and resourceCode are also cleared once the
                        // entity is cached.
                        if(portalAttribute.OperateType== ResourceOperateType.Add&& portalAttribute.ResoureType != InterfaceResoureType.Vote && portalAttribute.ResoureType != InterfaceResoureType.ATTACHMENT && portalAttribute.ResoureType != InterfaceResoureType.BLACK_BOAD)
                        {
                            changeLocalId = true;
                        }
                        resourceCache.clientCode = resourceCache.resourcesId;
                    }
                    SetDefaultValue(resourceCache);
                    // The detail response is built from the request entity. The optional callback
                    // may change it before it is written.
                    var detailResp = GetDetailResp(resourceCache, portalAttribute.ResoureType, portalAttribute.OperateType);
                    if (afterGetDetailResp != null)
                    {
                        afterGetDetailResp(detailResp);
                    }
                    // Only the combination PPTTEMPLATE, Add and Epub3PreLog is left uncached. Any
                    // other combination is written.
                    if (portalAttribute.ResoureType != InterfaceResoureType.PPTTEMPLATE || portalAttribute.OperateType != ResourceOperateType.Add || resourceCache.subContentType != EnumUtils.EnumToString(SubContentTypeEnum.Epub3PreLog))
                    {
                        //修改时间作为缓存条件
                        if (portalAttribute.OperateType == ResourceOperateType.Modify)
                        {
                            // A Modify always stamps the current time, even when SetDefaultValue
                            // kept an older value.
                            resourceCache.lastUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        CacheResource(portalAttribute.ProtalName, resourceCache.resourcesId, resourceCache, detailResp);
                    }
                    // The ids are cleared only after CacheResource has used them, so the cache
                    // stays keyed by the local id while the request object is left with empty ids.
                    if (changeLocalId)
                    {
                        resourceCache.resourcesId = null;
                        resourceCache.resourceCode = null;
                    }
                }

                // Because cleared resourcesIds fall back to clientCode in GetOfflineResp, the
                // response reports the local ids to the caller.
                GetOfflineResp(resourceCaches, out resp, out returnMsg);
                return true;
            }
            else
            {
                Log.Write(Log.LogType.Debug, "Cache type is wrong", req.GetType().FullName);
            }
            resp = default(TResp);
            returnMsg = string.Empty;
            return false;
        }





        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="id"></param>
        /// <param name="subContentType"></param>
        private void DeleteResource(string id, string subContentType)
        {
            // Soft delete through ResourceAccess, keyed by id and subtype. The JSON file itself is
            // not removed here.
            var resourceAccess = new ResourceAccess();
            resourceAccess.SoftDeleteResource(id, subContentType);
        }

        /// <summary>
        /// 可视化缓存 资源类型 DELETE
        /// </summary>
        /// <typeparam name="TReq"></typeparam>
        /// <typeparam name="TResp"></typeparam>
        /// <param name="req"></param>
        /// <param name="resp"></param>
        /// <returns></returns>
        private bool VisualDeleteResource<TReq, TResp>(TReq req, out TResp resp, PortalAttribute portalAttribute, out string returnMsg) where TReq : IReqBase where TResp : IRespBase
        {
            // Only id and subtype are needed to delete, so the entities are read as IResourceKey.
            var resourceCaches = GetResourceCaches<IResourceKey>(req, portalAttribute);
            if (resourceCaches != null)
            {
                foreach (var resourceCache in resourceCaches)
                {
                    // An entity without subContentType aborts with false, and deletions already
                    // done for earlier entities stay in place.
                    if (string.IsNullOrEmpty(resourceCache.subContentType))
                    {
                        Log.Write(Log.LogType.Debug, "resourece Info is wrong");
                        resp = default(TResp);
                        returnMsg = string.Empty;
                        return false;
                    }
                    DeleteResource(resourceCache.resourcesId, resourceCache.subContentType);
                }
                // The success response lists the ids that were deleted, with clientCode used where
                // resourcesId is empty.
                GetOfflineResp(resourceCaches, out resp, out returnMsg);
                return true;
            }
            else
            {
                Log.Write(Log.LogType.Debug, "Cache type is wrong", req.GetType().FullName);
            }
            resp = default(TResp);
            returnMsg = string.Empty;
            return false;
        }
        /// <summary>
        /// 服务器 取消收藏，删除资源缓存
        /// </summary>       
        /// <returns></returns>
        private bool ServerDeleteResource(object req)
        {
            // A request without a PortalAttribute deletes nothing and returns false. ServerToCache
            // ignores the return value.
            var attribute = PortalAttribute.GetCachePropertyName(req);
            if (attribute == null)
            {
                return false;
            }
            // For a DeleteMyContentReq whose content has a bookId, the book entry is also
            // soft-deleted using the content's subContentType, before the regular entities.
            var plan = req as DeleteMyContentReq;
            if(plan!=null&&plan.content != null && !string.IsNullOrEmpty(plan.content.bookId))
            {
                DeleteResource(plan.content.bookId, plan.content.subContentType);
            }
            var resourceCaches = GetResourceCaches<IResourceKey>(req, attribute);
            if (resourceCaches != null)
            {
                foreach (var resourceCache in resourceCaches)
                {
                    // Processing stops at the first entity without a subtype; earlier deletions
                    // are kept.
                    if (string.IsNullOrEmpty(resourceCache.subContentType))
                    {
                        Log.Write(Log.LogType.Debug, "resourece Info is wrong");
                        return false;
                    }
                    DeleteResource(resourceCache.resourcesId, resourceCache.subContentType);
                }
                return true;
            }
            else
            {
                Log.Write(Log.LogType.Debug, "Cache type is wrong", req.GetType().FullName);
            }
            return false;
        }
        #endregion

        #region 可视化缓存


        /// <summary>
        /// The response's attribute wins unless it is missing or its OperateType is VOID; in that
        /// case the request's attribute is used. Example: response Query with request Add gives
        /// Query. Response VOID with request Add gives Add. Response VOID with no request attribute
        /// gives null.
        /// </summary>
        private PortalAttribute GetOperateType(object req, object resp)
        {
            var respattr = PortalAttribute.GetCachePropertyName(resp);
            var reqAttr = PortalAttribute.GetCachePropertyName(req);
            if (respattr == null && reqAttr == null)
            {
                return null;
            }
            return (respattr != null && respattr.OperateType != ResourceOperateType.VOID) ? respattr : reqAttr;

        }

        /// <summary>
        /// For Add and Modify the entities come from the request, with the server ids applied.
        /// Every other operation reads a single entity from the response, and oldIdList stays null.
        /// </summary>
        private List<IResourceCache> GetResourceCaches(object req, object resp, out List<string> oldIdList)
        {
            oldIdList = null;
            var attr = GetOperateType(req, resp);
            if (attr == null)
            {
                return null;
            }
            var type = attr.OperateType;
            if (type == ResourceOperateType.Add || type == ResourceOperateType.Modify)
            {
                return GetAddOrModifyCache(req, resp, out oldIdList);
            }
            else
            {
                return GetQueryCache(req, resp);
            }

        }
        private List<IResourceCache> GetAddOrModifyCache(object req, object resp, out List<string> oldIdList)
        {
            // Add and Modify keep the cached entity in the request, so the request attribute is
            // used here even when GetOperateType picked the response's.
            oldIdList = new List<string>();
            //添加和修改的缓存放在请求中
            var attr = PortalAttribute.GetCachePropertyName(req);
            var caches = new List<IResourceCache>();
            var syncResp = resp as ISyncResp;
            // The response must implement ISyncResp, because it supplies the server-assigned ids
            // and codes.
            if (syncResp == null)
            {
                throw new Exception("not implement ISyncResp");
            }
            if (!attr.IsList)
            {
                IResourceCache singleCache;
                if (string.IsNullOrEmpty(attr.CachePropertyName))
                {
                    singleCache = req as IResourceCache;
                }
                else
                {
                    singleCache = req.GetType().GetProperty(attr.CachePropertyName).GetValue(req, null) as IResourceCache;
                }

                caches.Add(singleCache);
            }
            else
            {
                // A list property that is not an IList yields no entities, and OfType drops
                // elements that are not IResourceCache.
                if (req.GetType().GetProperty(attr.CachePropertyName).GetValue(req, null) is IList cacheList)
                {
                    caches.AddRange(cacheList.OfType<IResourceCache>());
                }
            }
            // Each id is recorded before it is overwritten, so oldIdList[i] holds the id the
            // request was sent with. Server values are matched by index, so AfterSyncIdList and
            // ResourceCodeList must line up with the request list. Example: ids ["L1","R2"] with
            // AfterSyncIdList ["S1",""] become S1 and R2, and oldIdList is ["L1","R2"].
            for (var i = 0; i < caches.Count;i++)
            {
                oldIdList.Add(caches[i].resourcesId);
                //添加和修改使用服务器响应
                if (syncResp.AfterSyncIdList != null && !string.IsNullOrEmpty(syncResp.AfterSyncIdList[i]))
                {
                    //重置资源ID
                    caches[i].resourcesId = syncResp.AfterSyncIdList[i];
                }
                // An empty or missing code from the server leaves the entity's resourceCode
                // unchanged.
                if(syncResp.ResourceCodeList !=null && !string.IsNullOrEmpty(syncResp.ResourceCodeList[i]))
                {
                    //重置资源ID
                    caches[i].resourceCode = syncResp.ResourceCodeList[i];
                }
            }
            return caches;
        }
        /// <summary>
        /// Query responses hold at most one cached entity, read from the response's attribute.
        /// </summary>
        private List<IResourceCache> GetQueryCache(object req, object resp)
        {
            var attributes = PortalAttribute.GetCachePropertyName(resp);
            var attr = PortalAttribute.GetCachePropertyName(resp);
            var caches = new List<IResourceCache>();

            IResourceCache singleCache;
            if (string.IsNullOrEmpty(attributes.CachePropertyName))
            {
                singleCache = resp as IResourceCache;
            }
            else
            {
                singleCache = resp.GetType().GetProperty(attr.CachePropertyName).GetValue(resp, null) as IResourceCache;
            }
            if (singleCache != null)
            {
                // A missing id or subtype is filled from request properties marked with
                // DBResourceReqAttribute. Values the response already has are kept.
                if (string.IsNullOrEmpty(singleCache.resourcesId) || string.IsNullOrEmpty(singleCache.subContentType))
                {
                    string id;
                    string subTypes;
                    GetReqIdAndSubContentTypes(req, out id, out subTypes);
                    if (string.IsNullOrEmpty(singleCache.resourcesId))
                    {
                        singleCache.resourcesId = id;
                    }
                    if (string.IsNullOrEmpty(singleCache.subContentType))
                    {
                        singleCache.subContentType = subTypes;
                    }
                }
                // Still missing either one means the entry cannot be keyed, so null is returned
                // and ServerToCache logs it and caches nothing.
                if (string.IsNullOrEmpty(singleCache.resourcesId) || string.IsNullOrEmpty(singleCache.subContentType))
                {
                    Log.Write(Log.LogType.Debug, "resourece Info is wrong");
                    return null;
                }
                caches.Add(singleCache);
                return caches;
            }
            else
            {
                // A response without the entity, or whose property is not an IResourceCache,
                // caches nothing.
                return null;
            }
        }
        #endregion


        #region 来源于业务层的接口实现
        /// <summary>
        /// 根据ATTRIBUTE 获取ID和子资源类型的属性值
        /// </summary>
        /// <param name="req"></param>
        /// <param name="id"></param>
        /// <param name="subContentTypes"></param>
        protected void GetReqIdAndSubContentTypes(object req, out string id, out string subContentTypes)
        {
            // Both outputs default to empty strings, and Convert.ToString turns a null property
            // value into an empty string too. If several properties carry the same marker, the
            // last one in reflection order wins.
            id = string.Empty;
            subContentTypes = string.Empty;
            var attr = req.GetType().GetProperties();
            foreach (var propertyInfo in attr)
            {
                var dbReqAttribute = Attribute.GetCustomAttributes(propertyInfo);
                foreach (var attribute in dbReqAttribute)
                {
                    if (attribute is DBResourceReqAttribute attr_Id)
                    {
                        if (attr_Id.DbResourceReqType == DBResourceReqType.ResourceID)
                        {
                            id = Convert.ToString(propertyInfo.GetValue(req, null));
                        }
                        if (attr_Id.DbResourceReqType == DBResourceReqType.SubContentType)
                        {
                            subContentTypes = Convert.ToString(propertyInfo.GetValue(req, null));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs a series of early exits for data that must not be cached, then deletes or writes
        /// entries according to the chosen attribute.
        /// </summary>
        public virtual void ServerToCache(string portalName, object resp, object req,bool isBookCache=false)
        {
            // Requests whose subtype equals "60009" are never cached.
            GetReqIdAndSubContentTypes(req,out string id,out string subContentTypes);
            if (!string.IsNullOrEmpty(subContentTypes) && subContentTypes == "60009") return;

            // getBookAllPage is cached only when the caller sets isBookCache.
            if (portalName== "getBookAllPage" && !isBookCache)
                return;
            //群聊添加说说不缓存
            {
                // addMyContent is skipped when the content carries a scheduleId.
                if (portalName == "addMyContent")
                {
                    var content = req as AddAndModifyContentReq;
                    if(content!=null&&content.content!=null&& !string.IsNullOrEmpty(content.content.scheduleId))
                    {
                        return;
                    }

                }
            }
            //群聊添加投票不缓存
            {
                if (portalName == "addVote")
                {
                    var content = req as AddVoteReq;
                    if (content != null && content.vote != null && !string.IsNullOrEmpty(content.vote.sourcetype))
                    {
                        return;
                    }

                }
            }
            var attr = GetOperateType(req, resp);
            if (attr == null)
            {
                return;
            }
            // Delete operations only soft-delete existing entries and write no JSON.
            if (attr.OperateType == ResourceOperateType.Delete)
            {
                ServerDeleteResource(req);
                return;
            }
            // For Add and Modify the entities already carry the server ids here, and oldIdList
            // keeps the ids sent in the request.
            var resourceCaches = GetResourceCaches(req, resp, out List<string> oldIdList);
            if (resourceCaches != null)
            {
                for (var i = 0; i < resourceCaches.Count;i++ )
                {
                    var resourceCache = resourceCaches[i];
                    // An entity with subtype _20009 ends the method, so no later entity in the
                    // same list is cached either.
                    if (resourceCache.subContentType == EnumUtils.EnumToString(SubContentTypeEnum._20009))
                    {
                        return;
                    }
                    // An entity missing its id or subtype also ends the whole method, not just
                    // that entity.
                    if (string.IsNullOrEmpty(resourceCache.resourcesId) || string.IsNullOrEmpty(resourceCache.subContentType))
                    {
                        Log.Write(Log.LogType.Debug, "resourece Info is wrong");
                        return;
                    }
                    object respdata;
                    if (attr.OperateType == ResourceOperateType.Modify || attr.OperateType == ResourceOperateType.Add)
                    {
                        SetDefaultValue(resourceCache);
                        if(attr.OperateType == ResourceOperateType.Modify)
                        {
                            // For Modify, the entity is briefly put back on its pre-request id,
                            // written under that id and its record soft-deleted, then given its
                            // new id again. Example: request id L1, server id S1: the L1 entry is
                            // written and marked deleted, and processing continues with S1. A null
                            // old id keeps the current id.
                            var oldId = resourceCache.resourcesId;
                            resourceCache.resourcesId = oldIdList[i]??resourceCache.resourcesId;
                            //吧旧的数据添加到数据库
                            var detailResp = GetDetailResp(resourceCache, attr.ResoureType, attr.OperateType);
                            CacheResource(portalName, resourceCache.resourcesId, resourceCache, detailResp);
                            new ResourceAccess().SoftDeleteResource(resourceCache.resourcesId, resourceCache.subContentType);
                            resourceCache.resourcesId = oldId;
                        }
                     
                        // For Add and Modify the cached data is a detail response built from the
                        // request entity, not the server's own response.
                        respdata = GetDetailResp(resourceCache, attr.ResoureType, attr.OperateType);
                    }
                    else
                    {
                        //缓存Quey条件
                        if (attr.OperateType == ResourceOperateType.Query)
                        {
                            // Only Query gets defaults, with the query flag set so the two special
                            // portals get the fixed early timestamp. Other operations keep the
                            // entity as it is.
                            SetDefaultValue(resourceCache, true, portalName);
                        }
                        respdata = resp;
                    }
                    //把备课解析到单独的表中（缓存备课报告中有备课ID，需要在离线状态中打开）PrepareLog的离线Converter没有对应的添加修改删除，只有查询
                    if (attr.ResoureType == InterfaceResoureType.PrepareLog)
                    {
                        // When a prepare-log detail has a bookId, a link from that book to the
                        // prepare log is saved through BookRefCache, in addition to the normal
                        // cache entry.
                        if (respdata is GetPreparelogDetailInfoResp detailResp && !string.IsNullOrEmpty(detailResp.prepareLogInfo.bookId))
                        {
                            var bookRef = new BookRefCache();
                            //因为只有查询，可以不考虑旧ID
                            bookRef.SaveBookRef(detailResp.prepareLogInfo.bookId, detailResp.prepareLogInfo.preparelogId);
                        }
                    }
                    // The entry is keyed by the entity's current id, which for Add and Modify is
                    // the server-assigned one.
                    CacheResource(portalName, resourceCache.resourcesId, resourceCache, respdata);
                }
            }
            else
            {
                Log.Write(Log.LogType.Debug, "Cache type is wrong", resp.GetType().FullName);
            }
        }

        /// <summary>
        /// Reads the cached response for a request. It returns true only when a JSON file was found
        /// and read; otherwise resp is either null or a resultCode -1 response.
        /// </summary>
        public virtual bool GetCache<TReq, TResp>(TReq req, out TResp resp, out string returnMsg) where TResp : class
        {
            //查询缓存先清空
            GetReqIdAndSubContentTypes(req, out string id, out string subContentTypes);
            // The request type must be registered in BusinessCore.ReqTypes, or the lookup fails.
            var portalName = BusinessCore.ReqTypes[req.GetType()].PortalName;
            returnMsg = string.Empty;
            resp = default(TResp);
            // The first constructor of TResp is invoked with no arguments, so it must be
            // parameterless. The instance is used only to read the attribute and the entity type.
            var respObj = typeof(TResp).GetConstructors()[0].Invoke(null);
            IResourceCache resourceCache;
            var attribute = PortalAttribute.GetCachePropertyName(respObj);
            if(attribute == null)
            {
                returnMsg = "客户端内部错误，请联系管理员";
                return false;
            }
            if (string.IsNullOrEmpty(attribute.CachePropertyName))
            {
                resourceCache = respObj as IResourceCache;
            }
            else
            {
                // An empty instance of the property's type is built, again through its first
                // constructor, only to read isCanQuery.
                resourceCache = respObj.GetType().GetProperty(attribute.CachePropertyName).PropertyType.GetConstructors()[0].Invoke(null) as IResourceCache;
            }

            //此单独不支持离线的特殊处理
            if (resourceCache != null && !resourceCache.isCanQuery)
            {
                // Non-queryable entities have no database record, so the path is rebuilt exactly
                // as CacheResource wrote it. A missing file falls through to the final false with
                // resp null and an empty message.
                var fileName = JsonUtils.GetJsonDir() + portalName + "\\" + id + subContentTypes + ".json";
                if (System.IO.File.Exists(fileName))
                {
                    resp = JsonHelper.ReadObject<TResp>(fileName);
                    return true;
                }
            }
            else
            {
                // This branch also runs when no IResourceCache could be built, so those responses
                // are looked up in the database too.
                bool QueryCache = true;
                // A mind-map detail request with isPushQuery set to False passes false as the last
                // lookup argument.
                if (req is GetMindMapDetailReq && (req as GetMindMapDetailReq).isPushQuery == EnumUtils.EnumToString(BooleanEnum.False))
                {
                    QueryCache = false;
                }
                var access = new ResourceAccess();
                if (access.GetJsonByResourceIdAndSubContentTypes(id, subContentTypes,CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, out string jsonFile, out returnMsg, QueryCache))
                {
                    // A database record whose JSON file no longer exists falls through to the
                    // final false.
                    if (System.IO.File.Exists(jsonFile))
                    {
                        resp = JsonHelper.ReadObject<TResp>(jsonFile);
                        return true;
                    }
                }
                else
                {
                    // The failure response is built as JSON text and deserialized into TResp, so
                    // TResp needs a serverResult member for the code and message to land.
                    string result = "{\"serverResult\":{\"resultCode\":-1,\"resultMessage\":\"" + NotCache + "\"}}";
                    returnMsg = NotCache;
                    if (subContentTypes == EnumUtils.EnumToString(SubContentTypeEnum._20009))
                    {
                        result = "{\"serverResult\":{\"resultCode\":-1,\"resultMessage\":\"" + CannotOfflineView + "\"}}";
                        returnMsg = CannotOfflineView;
                    }
                    resp = JsonConvertUtils.JsonToObject<TResp>(result);
                    return false;
                }

            }
            return false;
        }
        /// <summary>
        /// Caches a request without a server response. IsLegal has already filled resp with a
        /// failure when it returns null.
        /// </summary>
        public virtual bool VisualToCache<TReq, TResp>(TReq req, out TResp resp, out string returnMsg) where TReq : IReqBase where TResp : class, IRespBase
        {
            var attr = IsLegal(req, out resp, out returnMsg);
            if (attr == null)
            {
                return false;
            }

            if (attr.OperateType != ResourceOperateType.Delete)
            {
                // Add and Modify go through VisualCacheResource with no detail-response callback;
                // Delete goes through VisualDeleteResource.
                return VisualCacheResource(req, out resp, attr, out returnMsg, null);
            }
            return VisualDeleteResource(req, out resp, attr, out returnMsg);
        }
        #endregion

        #region 离线的相关操作
        public IResourceKey GetResourceCaches<TReq, TResp>(TReq req)
               where TResp : IRespBase
        {
            // IsLegal is used only for the attribute; its resp and message are thrown away.
            var attr = IsLegal(req, out TResp resp, out string returnMsg);
            if (attr == null)
            {
                Log.Write(Log.LogType.Debug, "GetResourceCaches attr is null");
                return null;
            }
            var resourceCaches = GetResourceCaches<IResourceKey>(req, attr);
            if(resourceCaches == null)
            {
                return null;
            }
            // Returns the first non-null key, or null when the list holds none.
            return resourceCaches.FirstOrDefault(key => key != null);
        }

        public void FilterReq(SyncTask syncTask)
        {
            // The request type is resolved from its stored name. Type.GetType returns null for a
            // name it cannot resolve, and the task is then left untouched.
            var type = Type.GetType(syncTask.ReqModeType);
            if (type != null)
            {
                var attribute = PortalAttribute.GetCachePropertyName(type);
                // Only business-cached PLAN, Book and PREPARLE_LESSON requests are changed.
                if (attribute == null || attribute.CacheType != CacheType.BUSINESS || (attribute.ResoureType != InterfaceResoureType.PLAN && attribute.ResoureType != InterfaceResoureType.Book && attribute.ResoureType != InterfaceResoureType.PREPARLE_LESSON))
                {
                    return;
                }
                var req = MelroRex.LaunchUtils.JsonConvertUtils.JsonToObject(syncTask.ReqJson, type);
                // Ids are cleared and the request is serialized back into ReqJson. The first
                // matching request type wins, and the other checks are skipped.
                var planReq = req as AddAndModifyContentReq;
                if (planReq != null)
                {
                    planReq.content.resourceCode = null;
                    planReq.content.resourcesId = null;
                    syncTask.ReqJson = MelroRex.LaunchUtils.JsonConvertUtils.ObjToJson(planReq);
                    return;
                }
                var prepareReq = req as addBatchPrepareLessonReq;
                // Only the first element of a batch has its ids cleared.
                if(prepareReq != null && prepareReq.prepareLessonList!=null && prepareReq.prepareLessonList.Count > 0)
                {
                    prepareReq.prepareLessonList[0].resourcesId = null;
                    prepareReq.prepareLessonList[0].resourceCode = null;
                    syncTask.ReqJson = MelroRex.LaunchUtils.JsonConvertUtils.ObjToJson(prepareReq);
                    return;
                }
                var paperReq = req as AddMyPapeReq;
                if(paperReq != null)
                {
                    paperReq.paper.resourcesId = null;
                    paperReq.paper.resourceCode = null;
                    syncTask.ReqJson = MelroRex.LaunchUtils.JsonConvertUtils.ObjToJson(paperReq);
                }
            }
        }

        /// <summary>
        /// Rebuilds one detail response per entity of a stored request, for resource types
        /// MayComposite accepts. Delete tasks, unknown types and other cache types return null.
        /// </summary>
        public List<IRespBase> GetDetailResp(SyncTask syncTask)
        {
            var type = Type.GetType(syncTask.ReqModeType);
            if (type != null)
            {
                var attribute = PortalAttribute.GetCachePropertyName(type);
                if (attribute == null || attribute.CacheType != CacheType.BUSINESS || !MayComposite(attribute.ResoureType))
                {
                    return null;
                }
                var req = MelroRex.LaunchUtils.JsonConvertUtils.JsonToObject(syncTask.ReqJson, type);
                var respList = new List<IRespBase>();
                if (attribute.OperateType != ResourceOperateType.Delete)
                {
                    // Each entity gets defaults before conversion, so the rebuilt responses match
                    // what VisualCacheResource cached.
                    var resourceCaches = this.GetResourceCaches<IResourceCache>(req, attribute);
                    if (resourceCaches != null)
                    {
                        foreach (var resourceCache in resourceCaches)
                        {
                            //修改时间作为缓存条件
                            SetDefaultValue(resourceCache);
                            var detailResp = GetDetailResp(resourceCache, attribute.ResoureType, attribute.OperateType);
                            respList.Add(detailResp);
                        }
                        return respList;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Anything other than a List&lt;IRespBase&gt; is ignored. Each response is written to the
        /// path keyed by the old resourceId and subtype, so with several responses the last one is
        /// what remains in the file.
        /// </summary>
        public void Update(object detailResps,string resourceId, string subContentType, string portalName, string newResourceId = null, string newResourceCode = null)
        {
            var detailRespList = detailResps as List<IRespBase>;
            if(detailRespList!= null)
            {
                foreach (var detailResp in detailRespList)
                {
                    var jsonDir = JsonUtils.GetJsonDir() + portalName + "\\";
                    if (!System.IO.Directory.Exists(jsonDir))
                    {
                        System.IO.Directory.CreateDirectory(jsonDir);
                    }
                    var jsonPath = jsonDir + resourceId + subContentType + ".json";
                    JsonHelper.SaveObject(jsonPath, detailResp);
                    // UpdateJsonCache points the record at jsonPath, optionally moving it to the
                    // new id and code, and returns the path it held before.
                    var oldJsonPath = new ResourceAccess().UpdateJsonCache(subContentType, resourceId, CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, jsonPath, newResourceId, newResourceCode);
                    //删除旧的文件
                    if (!string.IsNullOrEmpty(oldJsonPath) && jsonPath != oldJsonPath)
                    {
                        // The previous file is deleted only when it differs from the one just
                        // written, so rewriting the same path keeps the new data.
                        FileUtils.DeleteFile(oldJsonPath);
                    }
                }
            }
          
        }

        /// <summary>
        /// 根据类型获取想要的缓存实体
        /// </summary>
        /// <typeparam name="TResource"></typeparam>
        /// <param name="req"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        public List<TResource> GetResourceCaches<TResource>(object req, PortalAttribute attr) where TResource : class
        {
            // Never returns null. In single mode the whole request, or the named property's value,
            // is cast with as, and a failed cast still adds a null element.
            var list = new List<TResource>();
            if (!attr.IsList)
            {
                TResource singleCache;
                if (string.IsNullOrEmpty(attr.CachePropertyName))
                {
                    singleCache = req as TResource;
                }
                else
                {
                    singleCache = req.GetType().GetProperty(attr.CachePropertyName).GetValue(req, null) as TResource;
                }
                list.Add(singleCache);
            }
            else
            {
                // A list property that is not an IList yields an empty list, and elements not of
                // TResource are dropped.
                if (req.GetType().GetProperty(attr.CachePropertyName).GetValue(req, null) is IList cacheList)
                {
                    list.AddRange(cacheList.OfType<TResource>());
                }
            }
            return list;
        }
        #endregion

        /// <summary>
        /// Lists the seven resource types for which GetDetailResp(SyncTask) rebuilds detail
        /// responses; every other type returns false.
        /// </summary>
        public static bool MayComposite(InterfaceResoureType resoureType)
        {
            switch (resoureType)
            {
                case InterfaceResoureType.PLAN:
                case InterfaceResoureType.PREPARLE_LESSON:
                case InterfaceResoureType.BLACK_BOAD:
                case InterfaceResoureType.ATTACHMENT:
                case InterfaceResoureType.MindMap:
                case InterfaceResoureType.Vote:
                case InterfaceResoureType.Book:
                    return true;
                default:
                    return false;
            }
        }
    }
}
