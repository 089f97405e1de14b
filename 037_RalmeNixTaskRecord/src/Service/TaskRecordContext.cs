using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;
using System.Collections.Generic;
using AddinService.Enum;
using AddinService.Model;
using AddinService.Model.SystemConfig;

namespace RalmeNix.TaskRecord.Service
{
    /// <summary>
    /// Local holder that ContextService fills from the host context. Its ContextType is never
    /// copied there, so it stays at its default value.
    /// </summary>
    class TaskRecordContext : AddinService.Interface.Context.IContext
    {
        /// <summary>
        /// 授权是否过期 true-过期
        /// </summary>
        public bool IsLicenseExpired { get; set; }
        /// <summary>
        /// 资源类型
        /// </summary>  
        public ContextType ContextType { get; set; }

        /// <summary>
        /// 当前登录的用户ID
        /// </summary>  
        public string LoginID { get; set; }

        /// <summary>
        /// 系统的运行类型 -  授课终端；交互终端
        /// </summary>
        public RunType RunType { get; set; }

        /// <summary>
        /// 教学模式
        /// </summary> 
        public TeachModel TeachModel { get; set; }

        /// <summary>
        /// 系统模式
        /// </summary>
        public SystemModels SystemModel { get; set; }
        /// <summary>
        /// 代理服务器
        /// </summary>
        public ProxyInfo Proxy { get; set; }

        /// <summary>
        /// 登录返回信息
        /// </summary>  
        public LoginResp CurrentLoginUser { get; set; }

        /// <summary>
        /// 当前教案
        /// </summary>  
        public PrepareLogInfo CurrentCourseware { get; set; }

        /// <summary>
        /// 当前活动设计详情
        /// </summary>  
        public LessonPackageInfo CurrentLessonPackage { get; set; }

        /// <summary>
        /// 授课信息（学段，科目，教师）
        /// </summary>  
        public GetUserInfoResp UserTeachingInfo { get; set; }

        /// <summary>
        /// 教学信息
        /// </summary>  
        public List<UserInitInfo> UserTeachingInfos { get; set; }

        /// <summary>
        /// 系统配置信息实体
        /// </summary>
        public SystemConfigModel SystemConfig { get; set; }

        /// <summary>
        /// VNC的ip地址和端口
        /// </summary>
        public ObjVNC VncInfo { get; set; }

        /// <summary>
        /// 当前运行环境
        /// </summary>
        public AddinService.Enum.ResourcePlayer.ResourceEnvironment Environment { get; set; }

        /// <summary>
        /// 是否答题器
        /// </summary>
        public bool IsAnweModel { get; set; }
    }
}
