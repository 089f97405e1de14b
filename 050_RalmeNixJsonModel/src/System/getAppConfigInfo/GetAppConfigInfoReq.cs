/*
 * Request body for the getAppConfigInfo call: an application id plus a list of ModuleInfo entries,
 * each naming one config key.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.System.getAppConfigInfo
{
    /// <summary>
    ///     获取开关请求
    /// </summary>
    [Portal(ProtalName = "getAppConfigInfo", IsNeedCache = true, Module = ModuleEnum.ConfigInfo, CacheType = CacheType.ServerCache)]
    public class GetAppConfigInfoReq : IReqBase
    {
        public string applicationId { get; set; }
        /// <summary>
        /// This is a public field, not a property, which matters to any code that reads only
        /// properties.
        /// </summary>
        public List<ModuleInfo> moduleList;
    }

    public class ModuleInfo
    {
        public string keyId { get; set; }
    }
}
