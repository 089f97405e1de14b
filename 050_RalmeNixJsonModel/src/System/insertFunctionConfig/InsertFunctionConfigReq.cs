using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.System.insertFunctionConfig
{
    /// <summary>
    ///     插入或修改功能设置请求信息
    /// </summary>
    [Portal(ProtalName = "insertFunctionConfig", IsNeedCache = true, SyncType = SyncType.Submit, OperateType = ResourceOperateType.Add, CacheType = CacheType.UserCache)]
    public class InsertFunctionConfigReq : IReqBase
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 应用ID
        /// </summary>
        public string appId { get; set; }

        /// <summary>
        /// 配置字符串
        /// </summary>
        public string configString { get; set; }

        /// <summary>
        /// 配置列表
        /// </summary>
        public List<ConfigModule> configModuleList { get; set; }
    }
}
