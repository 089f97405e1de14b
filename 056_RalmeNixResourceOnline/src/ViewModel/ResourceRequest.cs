/*
 * Sends resource requests to a server through typed JSON data services, each taken from the shared
 * BusinessLaunchCommonFactory instance and called with GetJsonData and a true flag. AddMyContent
 * reports its outcome through a callback and captures exceptions. The other three methods return
 * the service's bool and out response directly, so any exception reaches their caller.
 */
using System;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.ResourceOperate.getContentListByMd5Req;
using RalmeNix.JsonModel.ResourceOperate.getFileInfoByMd5List;

namespace RalmeNix.ResourceOnline.ViewModel
{
    /// <summary>
    /// 资源上传相关请求
    /// </summary>
    public class ResourceRequest
    {
        /// <summary>
        /// 新增我的资源
        /// </summary>
        /// <param name="req"></param>
        /// <param name="callBack">回调方法(result,resp,ex,content.subContentType)</param>
        public void AddMyContent(AddAndModifyContentReq req, Action<bool, AddAndModifyContentResp, Exception, string> callBack)
        {
            // Starts as null so that the finally block sees null if GetJsonData throws before
            // assigning it.
            AddAndModifyContentResp resp = null;
            var svr = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>();
            Exception ex = null;
            try
            {
                svr.GetJsonData(req, out resp, true);
            }
            catch (Exception eex)
            {
                // The exception is kept rather than rethrown and is handed to the callback; with
                // no callback it goes unreported.
                ex = eex;
            }
            finally
            {
                // Runs on success and on failure alike, so a supplied callback is always invoked.
                if (callBack != null)
                {
                    // Success needs both a response and a resultCode of 0, so an exception with no
                    // response gives false.
                    bool result = resp != null && resp.serverResult.resultCode == 0;
                    // A request without content passes a null type instead of throwing.
                    var type = req.content == null ? null : req.content.subContentType;
                    callBack(result, resp, ex, type);
                }
            }
        }

        /// <summary>
        /// 讨论区资源上传
        /// </summary>
        /// <param name="req"></param>
        /// <param name="resp"></param>
        /// <returns></returns>
        public bool AddMyContentForDiscuss(AddAndModifyContentReq req, out AddAndModifyContentResp resp)
        {
            var svr = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>();
            // Unlike AddMyContent, this catches nothing and only passes on the service's bool.
            return svr.GetJsonData(req, out resp, true);
        }

        /// <summary>
        /// 根据Md5列表查询资源文件详细信息
        /// </summary>
        /// <param name="req"></param>
        /// <param name="resp"></param>
        /// <returns></returns>
        public bool GetFileInfoByMd5List(GetFileInfoByMd5ListReq req, out GetFileInfoByMd5ListRsp resp)
        {
            var svr = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetFileInfoByMd5ListReq, GetFileInfoByMd5ListRsp>();
            return svr.GetJsonData(req, out resp, true);
        }

        /// <summary>
        /// 根据Md5获取教案列表资源
        /// </summary>
        /// <param name="req"></param>
        /// <param name="resp"></param>
        /// <returns></returns>
        public bool GetContentListByMd5(GetContentListByMd5Req req, out GetContentListByMd5Rsp resp)
        {
            var svr = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetContentListByMd5Req, GetContentListByMd5Rsp>();
            return svr.GetJsonData(req, out resp, true);
        }
    }
}
