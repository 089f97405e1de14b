using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.System.getVncInfo
{
    /// <summary>
    /// 获取Vnc连接信息返回类
    /// </summary>
    [Portal(ProtalName = "getVncInfo")]
    public class GetVncInfoResp : IRespBase
    {
        /// <summary>
        ///  vnc信息
        /// </summary>
        public ObjVNC objVNC { get; set; }

        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// port, height, width, projectionPort and videoPort are int. A JSON value that cannot be
    /// converted to an integer makes deserialization fail. A missing value leaves the field at 0.
    /// </summary>
    public class ObjVNC
    {
        /// <summary>
        ///     工班Id
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        ///     工班名称
        /// </summary>
        public string className { get; set; }
        /// <summary>
        ///     VNC服务器IP
        /// </summary>
        public string iP { get; set; }
        /// <summary>
        ///     VNC服务器端口
        /// </summary>
        public int port { get; set; }
        /// <summary>
        ///     VNC连接密码
        /// </summary>
        public string password { get; set; }
        /// <summary>
        ///     投影仪高度比
        /// </summary>
        public int height { get; set; }
        /// <summary>
        ///     投影仪宽度比
        /// </summary>
        public int width { get; set; }
        /// <summary>
        ///     投屏当前屏端口
        /// </summary>
        public int projectionPort { get; set; }

        /// <summary>
        /// It is an int, like projectionPort, so a missing value reads as 0 and cannot be told
        /// apart from a real zero.
        /// </summary>
        public int videoPort { get; set; }

        /// <summary>
        /// It is kept as a string, passed through as received.
        /// </summary>
        public string schoolSection { get; set; }
        /// <summary>
        /// 年级ID
        /// </summary>
        public string gradeId { get; set; }

        /// <summary>
        /// 在线状态
        /// </summary>
        public string isInClass { get; set; }

        /// <summary>
        /// 教师姓名
        /// </summary>
        public string teacherName { get; set; }

        /// <summary>
        /// 组播IP
        /// </summary>
        public string multicastIp { get; set; }
    }
}
