/*
 * Fetches teacher initialisation records by creating a new UserInfoBiz on each call and returning
 * the list its GetUserData produces.
 */
using System.Collections.Generic;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.JsonModel.Question.Public;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.Interface;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.BusinessFramework.Services;

namespace RalmeNix.BusinessCommon.UserServices
{
    class UserInfoService
    {

        #region 教师信息

        internal List<UserInitInfo> GetTeachInfos()
        {
            return new UserInfoBiz().GetUserData();
        }

        #endregion
    }
}
