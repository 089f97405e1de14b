/*
 * Request and response models for the plugin-module "isBinding" call. The request sends an app id
 * and a user id, and the response returns the binding flag as a string plus the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Other.IsBinding
{
    [Portal(ProtalName = "isBinding", Module = ModuleEnum.Plugin)]
    public class IsBindingReq : IReqBase
    {
        public string appid { set; get; }

        public string userid { set; get; }
    }

    [Portal(ProtalName = "isBinding", Module = ModuleEnum.Plugin)]
    public class IsBindingResp : IRespBase
    {
        /// <summary>
        /// 是否绑定 1:绑定 0：未绑定
        /// </summary>
        public string isBinding { get; set; }
        public ServerResult serverResult { set; get; }
    }
}
