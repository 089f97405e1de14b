/*
 * Sends resource requests as JSON through the service that the business common factory supplies
 * for each request and response type pair. AddMyContent reports through a callback. The other
 * three methods return the service's bool and out response directly and let exceptions reach the
 * caller.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.ResourceOperate.getContentListByMd5Req;
using RalmeNix.JsonModel.ResourceOperate.getFileInfoByMd5List;
using System;

namespace RalmeNix.CommonUIControl.UpLoadResourceModel
{
    public class ResourceRequest
    {
        /// <summary>
        /// Exceptions never escape: one thrown by the service is caught and handed to the callback,
        /// which runs in finally whenever a callback is given. Success means a response whose
        /// server result has resultCode 0. The last argument is the request content's
        /// subContentType, or null when the request has no content.
        /// </summary>
        public void AddMyContent(AddAndModifyContentReq req, Action<bool, AddAndModifyContentResp, Exception, string> callBack)
        {
            AddAndModifyContentResp resp = null;
            var getJsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>();
            Exception exception = null;
            try
            {
                getJsonDataService.GetJsonData(req, out resp, true);
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                if (callBack != null)
                {
                    bool ischeck = resp != null && resp.serverResult != null && resp.serverResult.resultCode == 0;
                    var sub = req.content == null ? null : req.content.subContentType;
                    callBack(ischeck, resp, exception, sub);
                }
            }
        }

        /// <summary>
        /// Unlike AddMyContent, returns the service's own bool and lets exceptions propagate.
        /// </summary>
        public bool AddMyContentForDiscuss(AddAndModifyContentReq req, out AddAndModifyContentResp resp)
        {
            var getJsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>();
            return getJsonDataService.GetJsonData(req, out resp, true);
        }
        public bool GetFileInfoByMd5List(GetFileInfoByMd5ListReq req, out GetFileInfoByMd5ListRsp resp)
        {
            var getJsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetFileInfoByMd5ListReq, GetFileInfoByMd5ListRsp>();
            return getJsonDataService.GetJsonData(req, out resp, true);
        }

        public bool GetContentListByMd5(GetContentListByMd5Req req, out GetContentListByMd5Rsp resp)
        {
            var getJsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetContentListByMd5Req, GetContentListByMd5Rsp>();
            return getJsonDataService.GetJsonData(req, out resp, true);
        }
    }
}
