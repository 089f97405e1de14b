/*
 * Reads a prepare-log detail for the current user from the local database. GetPreparelogDetail
 * passes the request's prepareId to PrepareLogAccess and turns the returned string into a response
 * through JsonHelper.ReadObject. It returns null when that string is null or empty, which callers
 * must treat as not cached.
 */
using RalmeNix.BusinessFramework.Interface.Cache;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.PrepareLog.GetPreparelogDetailInfo;
using RalmeNix.DBCommon.Resource;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.Core;
using AddinService.Model.BusinessFramework;
using RalmeNix.DBCommon;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    public class PrepareLogCache
    {
        public GetPreparelogDetailInfoResp GetPreparelogDetail(GetPreparelogDetailInfoReq req)
        {
            string json = new PrepareLogAccess().GetPreparelogDetail(req.prepareId, CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount);
            if (!string.IsNullOrEmpty(json))
                return JsonHelper.ReadObject<GetPreparelogDetailInfoResp>(json);
            else
                return null;
        }
    }
}
