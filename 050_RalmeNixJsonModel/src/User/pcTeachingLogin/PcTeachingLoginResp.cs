using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.User.pcTeachingLogin
{
    /// <summary>
    /// 授课登录返回
    /// </summary>
    [Portal(ProtalName = "pcTeachingLogin")]
    public class PcTeachingLoginResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
        /// <summary>
        /// 授课登录ID，登出时回传
        /// </summary>
        public string loginId { get; set; }
        /// <summary>
        /// 课表ID
        /// </summary>
        public string scheduleId { get; set; }
        /// <summary>
        /// 用户账号
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 科目ID
        /// </summary>
        public string subjectId { get; set; }
        /// <summary>
        /// 学期ID
        /// </summary>
        public string termId { get; set; }
        /// <summary>
        /// 组播地址
        /// </summary>
        public string multicastIp { get; set; }
    }
}
