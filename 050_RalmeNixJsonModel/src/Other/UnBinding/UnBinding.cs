/*
 * Request and response models for the plugin-module "unBinding" call. The request sends an app id
 * and a user id, and the response returns an isSuccess string with the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Other.UnBinding
{
    [Portal(ProtalName = "unBinding", Module = ModuleEnum.Plugin)]
    public class UnBindingReq : IReqBase
    {
        public string appid { set; get; }

        public string userid { set; get; }
    }

    [Portal(ProtalName = "unBinding", Module = ModuleEnum.Plugin)]
    public class UnbindingResp:IRespBase
    {
        public string isSuccess { set; get; }
        public ServerResult serverResult { set; get; }
    }
}
