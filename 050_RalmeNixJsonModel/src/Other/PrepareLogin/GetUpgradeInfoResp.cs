/*
 * Response to getUpgradeInfo. It gives the package path, the package size and the version number,
 * all as strings, alongside the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Other.PrepareLogin
{
    /// <summary>
    /// Like its request, this class also names ModuleEnum.Default in the Portal attribute.
    /// </summary>
    [Portal(ProtalName = "getUpgradeInfo", Module = ModuleEnum.Default)]
    public class GetUpgradeInfoResp : IRespBase
    {
        /// <summary>
        /// 升级包路径
        /// </summary>
        public string packagePath { get; set; }

        /// <summary>
        /// 升级包大小
        /// </summary>
        public string packageSize { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        public string versionNo { get; set; }
        /// <summary>
        /// Result status for the upgrade query.
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
