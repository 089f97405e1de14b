using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Other.PrepareLogin
{
    /// <summary>
    /// 获取升级信息
    /// </summary>
    [Portal(ProtalName = "getUpgradeInfo", Module = ModuleEnum.Default)]
    public class GetUpgradeInfoReq : IReqBase
    {

        /// <summary>
        /// 应用标识
        /// </summary>
        public string appId { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        public string versionNo { get; set; }
    }
}
