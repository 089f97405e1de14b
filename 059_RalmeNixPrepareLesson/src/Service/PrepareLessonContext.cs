using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;
using System.Collections.Generic;

namespace RalmeNix.PrepareLesson.Service
{
    /// <summary>
    /// 备课上下文信息类
    /// </summary>
    internal class PrepareLessonContext : IContext
    {

        #region 成员

        /// <summary>
        /// 获取或设置是否因为无授权而启动
        /// </summary>
        public bool IsLicenseExpired { get; set; }

        /// <summary>
        /// 上下文类型
        /// </summary>
        public ContextType ContextType { get; set; }

        /// <summary>
        /// 登陆ID
        /// </summary>
        public string LoginID { get; set; }

        /// <summary>
        /// 运行类型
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
        /// 获取或设置代理
        /// </summary>
        public ProxyInfo Proxy { get; set; }

        /// <summary>
        /// 当前登陆用户
        /// </summary>
        public LoginResp CurrentLoginUser { get; set; }

        /// <summary>
        /// 课件列表中选中的课件
        /// </summary>
        public PrepareLogInfo CurrentCourseware { get; set; }

        /// <summary>
        /// 课包列表中选中的课包
        /// </summary>
        public LessonPackageInfo CurrentLessonPackage { get; set; }

        /// <summary>
        /// 教学用户初始化信息
        /// </summary>
        public GetUserInfoResp UserTeachingInfo { get; set; }

        /// <summary>
        /// 描述A8中所有教学用户初始化信息
        /// </summary>
        public List<UserInitInfo> UserTeachingInfos { get; set; }

        /// <summary>
        /// 获取或设置系统配置信息模型
        /// </summary>
        public SystemConfigModel SystemConfig { get; set; }

        /// <summary>
        /// 获取或设置vnc信息
        /// </summary>
        public ObjVNC VncInfo { get; set; }

        /// <summary>
        /// 备课的播放及下载环境
        /// </summary>
        public ResourceEnvironment Environment { get; set; }

        /// <summary>
        /// 是否为Anwe平台模式
        /// </summary>
        public bool IsAnweModel { get; set; }

        #endregion
    }
}
