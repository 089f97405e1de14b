/*
 * Sends an add-content request through the framework's JSON data service and reports the outcome
 * through a callback. The call runs synchronously; any exception is caught and handed to the
 * callback instead of being thrown.
 */
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using System;
using RalmeNix.BusinessCommon;
using AddinService.Interface.BusinessFramework;

namespace RalmeNix.MindMap.Service
{
    class ResourceRequestService
    {
        public void AddMyContent(AddAndModifyContentReq req,Action<bool, AddAndModifyContentResp, Exception, string> callBack)
        {
            AddAndModifyContentResp result = null;
            IService<AddAndModifyContentReq, AddAndModifyContentResp> request = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>();
            Exception exception =null;
            try
            {
                request.GetJsonData(req, out result, true);
            }
            catch (Exception e)
            {
                exception = e;
            }
            finally
            {
                if (callBack != null)
                {
                    // Success needs a response whose serverResult.resultCode is 0; a null
                    // response, as after an exception, counts as failure.
                    bool succeed = result!=null && result.serverResult.resultCode == 0;
                    string type = req.content?.subContentType;
                    callBack(succeed, result, exception,type);
                }
            }
        }
    }
}
