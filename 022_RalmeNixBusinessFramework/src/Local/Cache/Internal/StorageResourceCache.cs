/*
 * Specializes the storage cache for the resources inside a catalog. Batch add, batch delete and
 * resource-order changes are each mapped to the listing query for the same courseware, lesson and
 * sub-content type, and StorageCacheBase then sends that query.
 */
using RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.PrepareLog.BatchDeleteStorageResources;
using RalmeNix.JsonModel.PrepareLog.ModifyStorageResourcesOrder;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    internal class StorageResourceCache : StorageCacheBase
    {
        #region 添加方法接口转查询方法接口
        /// <summary>
        /// 添加接口请求对象转化为查询接口请求对象
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        internal override GetStorageResourcesListReq AddReqToQueryReq(object req)
        {
            // A request of another type makes the cast null, and the property reads below then
            // throw. The other two hooks share this behaviour.
            BatchAddStorageResourcesReq addReq = req as BatchAddStorageResourcesReq;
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
            // This hook serves the Modify operation, and it expects an order-change request rather
            // than a resource edit.
            ModifyStorageResourcesOrderReq modifyReq = req as ModifyStorageResourcesOrderReq;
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
            // A whole batch maps to a single query, because the courseware, lesson and sub-content
            // type fields sit on the request itself, not on each item.
            BatchDeleteStorageResourcesReq deleteReq = req as BatchDeleteStorageResourcesReq;
            return new GetStorageResourcesListReq
            {
                coursewareId = deleteReq.coursewareId,
                courseHourId = deleteReq.courseHourId,
                subContentType = deleteReq.subContentType
            };
        }

        #endregion
    }
}
