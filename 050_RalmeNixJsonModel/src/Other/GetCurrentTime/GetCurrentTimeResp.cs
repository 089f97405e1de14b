/*
 * Response model for getCurrentTime, paired with its request class by the same ProtalName. It
 * returns the time as a plain string together with the login account.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Other.GetCurrentTime
{
    [Portal(ProtalName ="getCurrentTime")]
    public class GetCurrentTimeResp: IRespBase
    {
        /// <summary>
        /// 当前时间
        /// </summary>
        public string currentTime { get; set; }

        /// <summary>
        /// 登录账号
        /// </summary>
        public string loginId { get; set; }
        /// <summary>
        /// Result status object that each response class here carries under this name.
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
