using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.System;
using RalmeNix.JsonModel.Enum;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.System
{
    /// <summary>
    /// 获取认证信息返回类
    /// </summary>
    [Portal(ProtalName = "getAuthenticationInfo", IsNeedCache=true, CacheType=CacheType.UserCache)]
    public class GetAuthenticationInfoResp : IRespBase
    {
        /// <summary>
        /// 用户登陆认证
        /// </summary>
        public string token { get; set; }

        /// <summary>
        /// 用户信息
        /// </summary>
        public string UserInfo { get; set; }

        /// <summary>
        ///    教师创建班级列表
        /// </summary>
        public List<GetAuthUserClassInfo> teacherClassList { get; set; }

        /// <summary>
        /// Xmpp信息
        /// </summary>
        public GetAuthUserXmppInfo XmppInfo { get; set; }

        /// <summary>
        /// 应用信息
        /// </summary>
        public GetAuthUserAppInfo appInfo { get; set; }

        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    ///    用户信息
    /// </summary>
    public class GetAuthUserInfo
    {
        /// <summary>
        ///     用户账号
        /// </summary>
        public string userAccount { get; set; }
        /// <summary>
        ///    用户加密ID
        /// </summary>
        public string encryptedUserId { get; set; }
        /// <summary>
        ///    用户名
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        ///    用户类型
        /// </summary>
        public string userType { get; set; }
        /// <summary>
        ///    性别
        /// </summary>
        public string gender { get; set; }
        /// <summary>
        ///    学校ID
        /// </summary>
        public string schoolId { get; set; }
        /// <summary>
        ///    学校名
        /// </summary>
        public string schoolName { get; set; }
        /// <summary>
        ///    用户图像URL
        /// </summary>
        public string portraitUrl { get; set; }
        /// <summary>
        ///    班级ID
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        ///    班级名
        /// </summary>
        public string className { get; set; }
        /// <summary>
        ///    班级修改时间
        /// </summary>
        public string classModifyTime { get; set; }
        /// <summary>
        ///    登陆名
        /// </summary>
        public string loginName { get; set; }
        /// <summary>
        /// 学生信息的上次比较时间
        /// </summary>
        public string lastModifyTimetring { get; set; }
    }

    /// <summary>
    /// 认证用户班级信息
    /// </summary>
    public class GetAuthUserClassInfo
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 班级名
        /// </summary>
        public string className { get; set; }

        /// <summary>
        /// 年级ID
        /// </summary>
        public string gradeId { get; set; }
        /// <summary>
        /// 年级名
        /// </summary>
        public string gradeName { get; set; }
        /// <summary>
        /// 学科ID
        /// </summary>
        public string subjectId { get; set; }
        /// <summary>
        /// 学科名
        /// </summary>
        public string subjectName { get; set; }

        /// <summary>
        /// 最近修改时间
        /// </summary>
        public string lastModifyTime { get; set; }
    }

    /// <summary>
    /// Xmpp相关信息
    /// </summary>
    public class GetAuthUserXmppInfo
    {
        /// <summary>
        /// Xmpp服务器
        /// </summary>
        public string xmppServer { get; set; }

        /// <summary>
        /// Xmpp账号
        /// </summary>
        public string xmppAccount { get; set; }

        /// <summary>
        /// Xmpp密码
        /// </summary>
        public string xmppPassword { get; set; }
    }

    /// <summary>
    /// 应用相关信息
    /// </summary>
    public class GetAuthUserAppInfo
    {
        /// <summary>
        /// 应用ID
        /// </summary>
        public string appId { get; set; }

        /// <summary>
        /// 应用访问WebUrl
        /// </summary>
        public string webUrl { get; set; }

        /// <summary>
        /// 广域网应用访问WebUrl
        /// </summary>
        public string webUrlWan { get; set; }
    }
}
