/*
 * Requests the user's teaching information from the server by sending an empty GetUserInitInfoReq
 * through BusinessService.GetJsonData. A false result or a null response throws a generic
 * exception, while a successful response returns its userInitInfoList as is.
 */
using System;
using System.Collections.Generic;
using RalmeNix.BusinessFramework.Services;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;


namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class UserInfoBiz
    {
        public List<UserInitInfo> GetUserData()
        {
            GetUserInitInfoReq req = new GetUserInitInfoReq();
            BusinessService<GetUserInitInfoReq, GetUserInitInfoResp> business =
                new BusinessService<GetUserInitInfoReq, GetUserInitInfoResp>();
            GetUserInitInfoResp resp;
            bool rc = business.GetJsonData(req, out resp, true);
            if (!rc || resp==null)
            {
                throw new Exception("无法获取用户任教信息， 详细信息请查看日志!");
            }
            return resp.userInitInfoList;
        }
    }
}
