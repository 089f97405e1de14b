/*
 * Request and response models for the "getOrgListByUserName" call, which sends a user name and
 * password and returns organizations as id and name pairs. Both classes set IsNeedCache with
 * CacheType.UserLogidCache on their Portal attribute.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Other.GetOrgListByUserName
{
    [Portal(ProtalName = "getOrgListByUserName", Module = ModuleEnum.Default, IsNeedCache = true, CacheType = CacheType.UserLogidCache)]
    public class GetOrgListByUserNameReq : IReqBase
    {
        /// <summary>
        /// Tagged with the LogName request type of the DBResourceReq attribute, which sets it apart
        /// from the password field below.
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.LogName)]
        public string userName { set; get; }

        public string password { set; get; }

    }

    [Portal(ProtalName = "getOrgListByUserName", Module = ModuleEnum.Default, IsNeedCache = true, CacheType = CacheType.UserLogidCache)]
    public class GetOrgListByUserNameResp : IRespBase
    {
        /// <summary>
        /// This list has no initializer, so it stays null when the response omits it.
        /// </summary>
        public List<orgInfo> orgList { set; get; }
        public ServerResult serverResult { set; get; }

    }

    public class orgInfo : ModelBase
    {
        public string orgId { set; get; }//学校，机构Id或者班级ID

        public string orgName { set; get; }//学校，机构名称或者班级名称
    }
}
