/*
 * Caches storage-resource listings for a courseware lesson. Query responses use the inherited
 * ResourceCache handling. Add, modify and delete requests are turned by subclass hooks into the
 * listing query for the same courseware, lesson and sub-content type. That query is then sent to
 * the server through HttpTransceiver.
 */
using AddinService.Model.BusinessFramework;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.PrepareLog.AddStorageCatalog;
using RalmeNix.JsonModel.PrepareLog.ModifyStorageCatalog;
using RalmeNix.JsonModel.PrepareLog.DeleteStorageCatalog;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.BusinessFramework.Remote;
using RalmeNix.JsonModel;
using RalmeNix.DBCommon;
using RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources;
using RalmeNix.JsonModel.PrepareLog.BatchDeleteStorageResources;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    internal abstract class StorageCacheBase : ResourceCache
    {

        /// <summary>
        /// 添加接口请求对象转化为查询接口请求对象
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        internal abstract GetStorageResourcesListReq AddReqToQueryReq(object req);

        /// <summary>
        /// 修改接口请求对象转化为查询接口请求对象
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        internal abstract GetStorageResourcesListReq ModifyReqToQueryReq(object req);

        /// <summary>
        /// 删除接口请求对象转化为查询接口请求对象
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        internal abstract GetStorageResourcesListReq DeleteReqToQueryReq(object req);


        public override void ServerToCache(string portalName, object resp, object req, bool isBookCache = false)
        {

         RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList.GetStorageResourcesListReq storageQueryReq = null;

          // req must not be null here, because its runtime type selects the operation type.
          ProtalInfo pi = BusinessCore.ReqTypes[req.GetType()];

          if (pi.OperateType == ResourceOperateType.Query)
          {
              base.ServerToCache(portalName, resp, req, isBookCache);
              return;
          }

          // Any operation type other than these three leaves storageQueryReq null, and then
          // nothing is sent.
          switch (pi.OperateType)
          {
              case ResourceOperateType.Add:
                  storageQueryReq = AddReqToQueryReq(req);
                  break;
              case ResourceOperateType.Delete:
                  storageQueryReq = DeleteReqToQueryReq(req);
                  break;
              case ResourceOperateType.Modify:
                  storageQueryReq = ModifyReqToQueryReq(req);
                  break;
          }
          if (storageQueryReq != null)
          {
              HttpTransceiverHelper httpHelper = new HttpTransceiverHelper();
              // The URI, headers and proxy are all taken from the query object, not from the
              // original write request.
              string uri = httpHelper.GetPortalUri(storageQueryReq);
              var trans = new TransceiverFactor
              {
                  Headers = httpHelper.GetHttpHeader(storageQueryReq),
                  WebProxy = httpHelper.GetHttpProxy()
              };
              HttpTransceiver transceiver = new HttpTransceiver();
               GetStorageResourcesListResp respObject ;
              // The connectivity flag is read once and passed to GetJsonData with the query. The
              // returned list and message come back through out parameters, and this method ends
              // without reading them.
              bool canConnect = httpHelper.CanLinkToServer;
              string s;

              transceiver.GetJsonData<
                  GetStorageResourcesListReq, GetStorageResourcesListResp>(
                     storageQueryReq, uri, out respObject, trans, canConnect,out s);
          }


        }
    }
}
