/*
 * Response for getAppConfigInfo: a ServerResult plus an array of Config entries, each a key id,
 * its value and a description.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.System.getAppConfigInfo
{
    /// <summary>
    ///     获取开关返回
    /// </summary>
    [Portal(ProtalName = "getAppConfigInfo", IsNeedCache = true, Module = ModuleEnum.ConfigInfo, CacheType = CacheType.ServerCache)]
    public class GetAppConfigInfoResp : IRespBase
    {
        /// <summary>
        /// Nested inside the response, so outside code names it GetAppConfigInfoResp.Config.
        /// </summary>
        public class Config
        {
            public string description { get; set; }

            /// <summary>
            /// Same name as ModuleInfo.keyId in the request.
            /// </summary>
            public string keyId { get; set; }

            /// <summary>
            /// Arrives as a string whatever it holds, so any numeric or boolean reading is left to
            /// the caller.
            /// </summary>
            public string keyValue { get; set; }
        }

		/// <summary>
		/// 配置列表
		/// </summary>
		public Config[] configList { get; set; }

        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
