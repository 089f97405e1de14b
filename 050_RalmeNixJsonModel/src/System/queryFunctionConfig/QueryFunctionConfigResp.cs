using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.System.queryFunctionConfig
{
    /// <summary>
    ///     查询功能设置返回信息
    /// </summary>
    [Portal(ProtalName = "queryFunctionConfig", IsNeedCache = true, CacheType = CacheType.UserCache)]
    public class QueryFunctionConfigResp : IRespBase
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
        /// 最后更新时间
        /// </summary>
        public string lastupdatetime { get; set; }

        /// <summary>
        /// 配置列表
        /// </summary>
        public List<ConfigModule> configModuleList { get; set; }

        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
