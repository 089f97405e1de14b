/*
 * Request and response models for the "getThirdPartyList" call. The request sends a platform type
 * and a system id, and the response returns a list of third-party applications plus the server
 * result. Each application carries an icon, a name, a target url and an app id, all as strings.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Other.ThirdPartyLogin
{
    /// <summary>
    /// 捞取获取第三方方应用请求
    /// </summary>
    [Portal(ProtalName = "getThirdPartyList", Module = ModuleEnum.Plugin)]
    public class GetThirdPartyListReq : IReqBase
    {
        public string planttype { set; get; }
        public string systemId { set; get; }//系统APPid
    }

    /// <summary>
    /// 捞取获取第三方方应用响应
    /// </summary>
    [Portal(ProtalName = "getThirdPartyList")]
    public class GetThirdPartyListResp : IRespBase
    {
        /// <summary>
        /// Has no initializer, so it is null when the server omits the list, not an empty list.
        /// </summary>
        public List<ThirdPartyList> thirdPartyList
        {
            set;
            get;
        }
        public ServerResult serverResult
        {
            set;
            get;
        }
    }

    /// <summary>
    /// A plain data class with no change notices, so it suits one-time display of the returned
    /// entries.
    /// </summary>
    public class ThirdPartyList
    {
        public string icon
        {
            set;
            get;
        }
       
        public string name
        {
            set;
            get;
        }
        
        public string targeturl
        {
            set;
            get;
        }

        public string appId
        {
            set;
            get;
        }
    }
}
