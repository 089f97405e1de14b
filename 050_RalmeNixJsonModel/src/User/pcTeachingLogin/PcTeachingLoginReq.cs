using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.User.pcTeachingLogin
{
    /// <summary>
    /// 授课登录请求：教师机开始上课时登记课堂与投屏端口
    /// </summary>
    [Portal(ProtalName = "pcTeachingLogin")]
    public class PcTeachingLoginReq : IReqBase
    {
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
        /// 课包ID
        /// </summary>
        public string lessonPackageId { get; set; }
        /// <summary>
        /// 课件（备课记录）ID
        /// </summary>
        public string coursewareId { get; set; }
        /// <summary>
        /// 是否答题器模式，"1" 是
        /// </summary>
        public string isAnsweringMachine { get; set; }
        /// <summary>
        /// 登录标志，"1" 强制登录
        /// </summary>
        public string loginFlag { get; set; }
        /// <summary>
        /// 教师机IP
        /// </summary>
        public string ip { get; set; }
        /// <summary>
        /// VNC端口
        /// </summary>
        public string port { get; set; }
        /// <summary>
        /// 屏幕宽度
        /// </summary>
        public string width { get; set; }
        /// <summary>
        /// 屏幕高度
        /// </summary>
        public string height { get; set; }
        /// <summary>
        /// 投影端口
        /// </summary>
        public string projectionPort { get; set; }
        /// <summary>
        /// 投屏端口
        /// </summary>
        public string screenCastPort { get; set; }
        /// <summary>
        /// 视频端口
        /// </summary>
        public string videoPort { get; set; }
    }
}
