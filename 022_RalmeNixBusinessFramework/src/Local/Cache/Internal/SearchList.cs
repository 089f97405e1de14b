/*
 * Serves list and count queries from local data, chosen by portal name. GetCache finds the portal
 * registered for the request type in BusinessCore.ReqTypes. It hands the call to the matching
 * PrepareLogAccess, ResourceAccess, BookAccess or QuestionAccess method, always with the current
 * user's account. Any other portal name gives a miss.
 */
using System;
using RalmeNix.BusinessFramework.Interface.Cache;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.DBCommon.Resource;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessFramework.Core;
using AddinService.Model.BusinessFramework;
using RalmeNix.DBCommon;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    class SearchList : ICacheProvider
    {
        public bool GetCache<TReq, TResp>(TReq req, out TResp resp, out string returnMsg)
            where TResp : class
        {
            // ReqTypes is indexed with the request's runtime type, so that type must be registered
            // there.
            ProtalInfo portalInfo = BusinessCore.ReqTypes[req.GetType()];
            if (portalInfo.PortalName == "getRecentPreparelogInfo")
            {
                // The last argument is false when running as Teacher and true for any other run
                // type. The same rule is passed to the resource list, resource count and book list
                // queries.
                return  new PrepareLogAccess().GetRecentPreparelogInfo<TResp>(CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, out resp, out returnMsg,CurrentContext.Value.RunType == AddinService.Enum.RunType.Teacher ? false : true);
            }
            else if (portalInfo.PortalName == "queryPrepareLogList")
            {
                return new PrepareLogAccess().QueryPrepareLogList<TReq, TResp>(CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, req, out resp, out returnMsg);
            }
            else if(portalInfo.PortalName=="getResourceList")
            {
                return new ResourceAccess().GetResourceList<TReq,TResp>(CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount,req,out resp,out returnMsg, CurrentContext.Value.RunType == AddinService.Enum.RunType.Teacher ? false : true);
            }
            else if(portalInfo.PortalName == "getResourcesNumber")
            {
                return new ResourceAccess().GetResourcesNumber<TReq, TResp>(CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, req, out resp, out returnMsg, CurrentContext.Value.RunType == AddinService.Enum.RunType.Teacher ? false : true);
                   
            }
            else if (portalInfo.PortalName == "getAllBookList")
            {
                return new BookAccess().GetAllBookList<TReq, TResp>(CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, req, out resp, out returnMsg, CurrentContext.Value.RunType == AddinService.Enum.RunType.Teacher ? false : true);
            }
            else if (portalInfo.PortalName == "getBookCatalogList")
            {
                // The catalog, prepare-log list and question resource queries take no run type
                // argument.
                return new BookAccess().GetBookCatalogList<TReq, TResp>(CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, req, out resp, out returnMsg);
            }
            else if (portalInfo.PortalName == "getQuestionResourceList")
            {
                return new QuestionAccess().GetQuestionResourceList<TReq, TResp>(CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, req, out resp, out returnMsg);
            }
            // Any other portal name returns false with a null response and an empty message, so
            // the caller gets a miss rather than an error.
            resp = null;
            returnMsg = string.Empty;
            return false;
        }   
    }
}
