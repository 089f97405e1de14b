/*
 * Specializes the storage cache for catalog entries. Its three hooks turn catalog add, modify and
 * delete requests into the listing query for the same courseware, lesson and sub-content type.
 * VisualToCache answers those writes locally with responses whose resultCode is 0, and a new
 * catalog gets an id generated on the local side.
 */
using System;
using RalmeNix.JsonModel.PrepareLog.DeleteStorageCatalog;  
using RalmeNix.JsonModel.PrepareLog.ModifyStorageCatalog; 
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
 
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;
using RalmeNix.DBCommon.Resource;
using RalmeNix.JsonModel.PrepareLog.AddStorageCatalog;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    /// <summary>
    /// 存储资源目录缓存
    /// </summary>
    internal class StorageCatlogCache : StorageCacheBase
    {
        #region 添加方法接口转查询方法接口
        /// <summary>
        /// 添加接口请求对象转化为查询接口请求对象
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        internal override GetStorageResourcesListReq AddReqToQueryReq(object req)
        {
            // The as cast gives null for any other request type, and the property reads below
            // would then throw a NullReferenceException. The modify and delete hooks behave the
            // same way.
            AddStorageCatalogReq addReq = req as AddStorageCatalogReq;
            // Only the three fields that identify a listing are copied; everything else in the
            // write request is dropped.
            return new GetStorageResourcesListReq
            {
                coursewareId = addReq.coursewareId,
                courseHourId = addReq.courseHourId,
                subContentType = addReq.subContentType
            };
        }

        #endregion

        #region 修改方法接口转查询方法接口
        /// <summary>
        /// 修改接口请求对象转化为查询接口请求对象
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        internal override GetStorageResourcesListReq ModifyReqToQueryReq(object req)
        {
            ModifyStorageCatalogReq modifyReq = req as ModifyStorageCatalogReq;
            return new GetStorageResourcesListReq
            {
                coursewareId = modifyReq.coursewareId,
                courseHourId = modifyReq.courseHourId,
                subContentType = modifyReq.subContentType
            };
        }

        #endregion

        #region 删除方法接口转查询方法接口
        /// <summary>
        /// 删除接口请求对象转化为查询接口请求对象
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        internal override GetStorageResourcesListReq DeleteReqToQueryReq(object req)
        {
            DeleteStorageCatalogReq deleteReq = req as DeleteStorageCatalogReq;
            return new GetStorageResourcesListReq
            {
                coursewareId = deleteReq.coursewareId,
                courseHourId = deleteReq.courseHourId,
                subContentType = deleteReq.subContentType
            };
        }

        #endregion



        public override bool VisualToCache<TReq, TResp>(TReq req, out TResp resp, out string returnMsg)
        {
            // IsLegal sets resp and returnMsg itself. A null attribute ends the call with false
            // and with whatever values IsLegal set.
            PortalAttribute pa = base.IsLegal(req, out resp, out returnMsg);
            if (pa == null)
            {
                return false;
            }
            // Every branch ends in a true result. In the default branch the base method fills resp
            // and returnMsg, but its own return value is not used.
            switch (pa.OperateType)
            {
                case JsonModel.Enum.ResourceOperateType.Add:
                    // Add is the only case that reads req, so the caller's sortNo can reach the
                    // response.
                    resp = GetAddStorageResp<TResp>(req);  
                    break;
                case JsonModel.Enum.ResourceOperateType.Delete:
                    resp = GetDeleteStorageResp<TResp>();
                    break;
                case JsonModel.Enum.ResourceOperateType.Modify:
                    resp = GetModifyStorageResp<TResp>();
                    break;
                default:
                    base.VisualToCache(req, out resp, out returnMsg);
                    break;
            }
            return true;
        }

        private TResp GetAddStorageResp<TResp>(object req) where TResp : class
        {
            AddStorageCatalogReq storageCatalogReq=req as AddStorageCatalogReq;
             // The catalogId comes from LocalResourceUtils rather than the server, and sortNo is
             // copied from the request. If TResp is not AddStorageCatalogResp or one of its base
             // types, the cast returns null.
             return new AddStorageCatalogResp
             {
                 catalogId = LocalResourceUtils.GetNewLocalResourceId(),
                 sortNo=storageCatalogReq.sortNo,
                 serverResult = new ServerResult
                 {
                     resultCode = 0
                 }
             }as TResp;
        } 

        /// <summary>
        /// 修改操作
        /// </summary>
        /// <typeparam name="TResp"></typeparam>
        /// <returns></returns>
        private TResp GetModifyStorageResp<TResp>() where TResp : class
        {
            // Carries only a serverResult with resultCode 0. For an unrelated TResp the cast gives
            // null.
            return new ModifyStorageCatalogResp
            {    
                serverResult = new ServerResult
                {
                    resultCode = 0
                }
            } as TResp;
        }


        /// <summary>
        /// 删除操作
        /// </summary>
        /// <typeparam name="TResp"></typeparam>
        /// <returns></returns>
        private TResp GetDeleteStorageResp<TResp>() where TResp : class
        {
            // Same shape as the modify response, but for delete.
            return new DeleteStorageCatalogResp
            {
                serverResult = new ServerResult
                {
                    resultCode = 0
                }
            } as TResp;
        }
    }
}
