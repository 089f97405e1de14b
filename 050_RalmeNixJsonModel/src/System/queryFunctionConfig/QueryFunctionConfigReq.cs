using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.System.queryFunctionConfig
{
    /// <summary>
    ///     查询功能设置请求信息
    /// </summary>
    [Portal(ProtalName = "queryFunctionConfig", IsNeedCache=true, CacheType=CacheType.UserCache)]
    public class QueryFunctionConfigReq : IReqBase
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
        /// 配置项
        /// </summary>
        public string configKey { get; set; }
    }
}
