/*
 * Caches the hot-area data of books. Query requests are stored like any other resource through the
 * ResourceCache base. Add, modify and delete requests instead build a GetBookHotListReq with the
 * same bookId and prepareLogId and send it through HttpTransceiver, so each change is followed by
 * a fresh list query for that book and prepare log rather than by a direct store.
 */
using RalmeNix.JsonModel.PrepareLog.BatchInsertBookHot;
using RalmeNix.JsonModel.PrepareLog.BatchUpdateBookHot;
using RalmeNix.JsonModel.PrepareLog.BatchDeleteBookHot;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.BusinessFramework.Remote;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    /// <summary>
    /// 热区数据缓存
    /// </summary>
    internal class BookHotCache : ResourceCache
    {
        #region ServerToCache
        public override void ServerToCache(string portalName, object resp, object req, bool isBookCache = false)
        {
            // OperateType of the incoming request decides the path; any value other than Query,
            // Add, Delete or Modify leaves getBookHotListReq null, and nothing is sent.
            var portalInfo = RalmeNix.BusinessFramework.Core.BusinessCore.ReqTypes[req.GetType()];
            if (portalInfo.OperateType == ResourceOperateType.Query)
            {
                base.ServerToCache(portalName, resp, req, isBookCache);
            }
            else
            {
                GetBookHotListReq getBookHotListReq = null;
                switch (portalInfo.OperateType)
                {
                    case ResourceOperateType.Add:
                        getBookHotListReq = AddReqToQueryReq(req);
                        break;
                    case ResourceOperateType.Delete:
                        getBookHotListReq = DeleteReqToQueryReq(req);
                        break;
                    case ResourceOperateType.Modify:
                        getBookHotListReq = ModifyReqToQueryReq(req);
                        break;
                }
                if (getBookHotListReq != null)
                {
                    // The URI, headers and proxy are resolved for the new query request, and
                    // CanLinkToServer is handed to the transceiver along with them.
                    var httpHelper = new HttpTransceiverHelper();
                    var uri = httpHelper.GetPortalUri(getBookHotListReq);
                    var equipFactor = new TransceiverFactor { Headers = httpHelper.GetHttpHeader(getBookHotListReq), WebProxy = httpHelper.GetHttpProxy() };
                    var httpTransceiver = new HttpTransceiver();
                    string msg;
                    GetBookHotListResp bookHotListResp;
                    httpTransceiver.GetJsonData(getBookHotListReq, uri, out bookHotListResp, equipFactor, httpHelper.CanLinkToServer, out msg);
                }
            }
        }
        #endregion

        #region 添加修改删除的组合查询请求
        private GetBookHotListReq AddReqToQueryReq(object req)
        {
            // Expects a BatchInsertBookHotReq; only bookId and prepareLogId are carried into the
            // query, so the list is re-read for that whole book and prepare log.
            var addReq = req as BatchInsertBookHotReq;
            var getBookHotListReq = new GetBookHotListReq
            {
                bookId = addReq.bookId,
                prepareLogId = addReq.prepareLogId
            };
            return getBookHotListReq;
        }
        private GetBookHotListReq ModifyReqToQueryReq(object req)
        {
            // Expects a BatchUpdateBookHotReq and copies the same two keys as the add case.
            var modifyReq = req as BatchUpdateBookHotReq;
            var getBookHotListReq = new GetBookHotListReq
            {
                bookId = modifyReq.bookId,
                prepareLogId = modifyReq.prepareLogId
            };
            return getBookHotListReq;
        }
        private GetBookHotListReq DeleteReqToQueryReq(object req)
        {
            // Expects a BatchDeleteBookHotReq and copies the same two keys as the add case.
            var deleteReq = req as BatchDeleteBookHotReq;
            var getBookHotListReq = new GetBookHotListReq
            {
                bookId = deleteReq.bookId,
                prepareLogId = deleteReq.prepareLogId
            };
            return getBookHotListReq;
        }


        #endregion
    }
}
