using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;


namespace RalmeNix.JsonModel.Teach.getAllClassList
{
    /// <summary>
    /// Must carry the same portal name and cache settings as its request so the cached entry can be
    /// matched.
    /// </summary>
    [Portal(ProtalName = "getAllClassList",IsNeedCache =true, CacheType = CacheType.UserCache)]
    public class GetAllClassListResp : IRespBase
    {
        /// <summary>
        /// 教师ID
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// 班级总数
        /// </summary>
        public int totalNum { get; set; }

        /// <summary>
        /// 正在上课
        /// </summary>
        public List<ClassInfo> teachingClassList { get; set; }

        /// <summary>
        /// 我听课
        /// </summary>
        public List<ClassInfo> recentClassList { get; set; }

        /// <summary>
        /// 备课所选班级
        /// </summary>
        public List<ClassInfo> otherClassList { get; set; }

        /// <summary>
        /// Holds every class of the teacher, alongside the three grouped lists above.
        /// </summary>
        public List<ClassInfo> allClassList { get; set; }

        /// <summary>
        /// Status of the call as reported by the server.
        /// </summary>
        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// Derives from ModelBase, so it can be bound in the UI as well as serialized.
    /// </summary>
    public class ClassInfo:ModelBase
    {
        /// <summary>
        /// 班级Id
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 班级名
        /// </summary>
        public string className { get; set; }

        /// <summary>
        /// 是否正在上课
        /// </summary>
        public string isInClass { get; set; }

        /// <summary>
        /// 班主任
        /// </summary>
        public string teacherName { get; set; }

        /// <summary>
        /// 年级ID
        /// </summary>
        public string gradeId { get; set; }


        /// <summary>
        ///  年级名称
        /// </summary>
        public string gradeName { get; set; }

        /// <summary>
        ///  年级总人数
        /// </summary>
        public string studentNum { get; set; }

        /// <summary>
        ///  学段
        /// </summary>
        public string schoolSection { get; set; }

        /// <summary>
        /// 高拍仪的VNC信息
        /// </summary>
        public VncInfo vncInfo { get; set; }

    }
    /// <summary>
    /// VNC connection data for the document camera of a classroom. Port, height and width arrive as
    /// strings and must be parsed before use.
    /// </summary>
    public class VncInfo
    {
        /// <summary>
        /// VNC服务器IP
        /// </summary>
        public string iP { get; set; }
        /// <summary>
        /// VNC服务器端口
        /// </summary>
        public string port { get; set; }
        /// <summary>
        /// 高
        /// </summary>
        public string height { get; set; }
        /// <summary>
        /// 宽
        /// </summary>
        public string width { get; set; }
        /// <summary>
        /// 组播IP
        /// </summary>
        public string multicastIp { get; set; }
    }
}
