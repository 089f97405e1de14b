/*
 * Keeps the single teacher context for this add-in and fills it when teaching starts.
 * InitContextFromPrepare copies login, course, lesson package, network and configuration data from
 * the StartTeachingEventArgs built by the prepare step. It resets the per-class flags and then
 * hands the context to the context manager. TeacherContext holds these values, and setting
 * CurrentTeachCondition to a new value makes the float window service refresh which windows are
 * shown.
 */
using System.Collections.Generic;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;

namespace RalmeNix.TeacherCenter
{
    /// <summary>
    /// 备授课公共容器初始化管理对象
    /// </summary>
    internal static class TeacherCenterBootstrapper
    {
        private static TeacherContext _teacherContext;
        /// <summary>
        /// Created on first access and reused afterwards, so every caller shares one instance.
        /// </summary>
        public static TeacherContext TeacherContext
        {
            get { return _teacherContext ?? (_teacherContext = new TeacherContext()); }
        }

        /// <summary>
        /// 开机时 解码 上两步的传递过来的数据
        /// </summary>
        public static void InitContextFromPrepare(StartTeachingEventArgs args)
        {            
            // With null args or a null context nothing is copied, but the existing context is
            // still handed to the context manager at the end.
            if (args != null && args.Context != null)
            { 
                // Run type, system and teach models and login id come straight from the prepare
                // context.
                TeacherContext.RunType = args.Context.RunType;
                TeacherContext.SystemModel = args.Context.SystemModel;
                TeacherContext.TeachModel = args.Context.TeachModel;
                TeacherContext.LoginID = args.Context.LoginID;
                // These objects go through JsonConvertUtils.CopyObject into the types this add-in
                // declares.
                TeacherContext.CurrentLoginUser = JsonConvertUtils.CopyObject<LoginResp>(args.Context.CurrentLoginUser);
                TeacherContext.UserTeachingInfo = JsonConvertUtils.CopyObject<GetUserInfoResp>(args.Context.UserTeachingInfo);
                //班级课次列表
                TeacherContext.UserTeachingInfos =
                    JsonConvertUtils.CopyObject<List<UserInitInfo>>(args.Context.UserTeachingInfos);
                    
                // The courseware comes from TeachingPrepareLogInfo on the event args, not from the
                // incoming context.
                TeacherContext.CurrentCourseware = JsonConvertUtils.CopyObject<PrepareLogInfo>(args.TeachingPrepareLogInfo);
                TeacherContext.CurrentLessonPackage =
                    JsonConvertUtils.CopyObject<RalmeNix.JsonModel.LessonPackage.GetLessonPackageList.LessonPackageInfo>(
                        args.TeachingLessonPackage);
                //在此赋值，由于当前的 CurrentLessonPackage 资源存放地址本身就有反序列化的过程，
                //如果通过序列化然后在反序列化的方法来保持上下文的一致，在只需要地址不会显示其他任何信息使用场景中丢失数据。
                TeacherContext.CurrentLessonPackage.isUserDefinedBook = args.TeachingLessonPackage.isUserDefinedBook;
                // Plain assignments, so these refer to the same objects as the incoming context.
                TeacherContext.Proxy = args.Context.Proxy;
                TeacherContext.VncInfo = args.Context.VncInfo;
                TeacherContext.SystemConfig = args.Context.SystemConfig;

                // Fixed to the teaching center, whatever the incoming context had.
                TeacherContext.Environment = ResourceEnvironment.TeachCenter;
                // DeviceID, DefaultPpt and PreviewClassId come from the event args themselves.
                TeacherContext.DeviceID = args.DeviceID;
                TeacherContext.DefaultPpt = args.DefaultPpt;
                TeacherContext.PreviewClassId = args.PreviewClassId;            
                // Setting Normal here calls FloatWindowService.Refresh only when the previous
                // condition was not Normal.
                TeacherContext.CurrentTeachCondition = TeachCondition.Normal;
                // The lock, screen, sync and user-defined book flags start each class as false.
                TeacherContext.IsClassLockOpen = false;
                TeacherContext.IsScreenOpen = false;
                TeacherContext.IsSyncPadOpen = false;
                TeacherContext.IsUseDefineBook = false;
                // Answer model and license state come from the incoming data rather than being
                // reset.
                TeacherContext.IsAnweModel = args.IsAnswerModel;
                TeacherContext.IsLicenseExpired = args.Context.IsLicenseExpired;
            }

            // Registers the filled context with the shared context manager, after every field
            // above is set.
            BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateContext(TeacherContext);
        }
    }

    /// <summary>
    /// Context for a running class: mostly plain values set by InitContextFromPrepare, plus a teach
    /// condition that drives float window visibility.
    /// </summary>
    internal class TeacherContext : IContext
    {
        /// <summary>
        /// Holds the enum's default value until the first assignment.
        /// </summary>
        private TeachCondition _currentTeachCondition;

        /// <summary>
        /// 授权是否过期
        /// </summary>
        public bool IsLicenseExpired { get; set; }

        /// <summary>
        /// 环境标识
        /// </summary>
        public ContextType ContextType
        {
            // Always reports TeacherCenter; the setter ignores any value.
            get
            {
                return ContextType.TeacherCenter;
            }
            set { }
        }

        /// <summary>
        /// 当前登录帐号
        /// </summary>
        public string LoginID { get; set; }

        /// <summary>
        /// 运行模式
        /// </summary>
        public AddinService.Enum.RunType RunType { get; set; }

        /// <summary>
        /// 授课模式
        /// </summary>
        public AddinService.Enum.TeachModel TeachModel { get; set; }
        public AddinService.Enum.SystemModels SystemModel { get; set; }

        /// <summary>
        /// 代理
        /// </summary>
        public AddinService.Model.ProxyInfo Proxy { get; set; }

        /// <summary>
        /// 登录帐号详细信息
        /// </summary>
        public LoginResp CurrentLoginUser { get; set; }

        /// <summary>
        /// 当前课件
        /// </summary>
        public PrepareLogInfo CurrentCourseware { get; set; }

        /// <summary>
        /// 学科课次完整信息
        /// </summary>
        public GetUserInfoResp UserTeachingInfo { get; set; }

        /// <summary>
        /// 学科课次列表
        /// </summary>
        public List<UserInitInfo> UserTeachingInfos { get; set; }

        /// <summary>
        /// 系统配置
        /// </summary>
        public AddinService.Model.SystemConfig.SystemConfigModel SystemConfig { get; set; }

        /// <summary>
        /// VNC 信息
        /// </summary>
        public RalmeNix.JsonModel.System.getVncInfo.ObjVNC VncInfo { get; set; }

        /// <summary>
        /// 资源播放环境
        /// </summary>
        public AddinService.Enum.ResourcePlayer.ResourceEnvironment Environment { get; set; }

        /// <summary>
        /// 当前状态
        /// </summary>
        public RalmeNix.TeacherCenter.Enum.TeachState TeachState { get; set; }

        /// <summary>
        /// 同屏状态
        /// </summary>
        public bool IsSyncPadOpen { get; set; }

        public bool IsScreenOpen { get; set; }

        /// <summary>
        /// 课堂锁定
        /// </summary>
        public bool IsClassLockOpen { get; set; }

        /// <summary>
        /// 使用自定义教材
        /// </summary>
        public bool IsUseDefineBook { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceID { get; set; }

        /// <summary>
        /// 自定义教材作业PPT
        /// </summary>
        public RalmeNix.JsonModel.LessonPackage.GetLessonPackageList.LessonResourceInfo DefaultPpt { get; set; }

        /// <summary>
        /// 预览班级ID
        /// </summary>
        public string PreviewClassId { get; set; }

        /// <summary>
        /// 构造
        /// </summary>
        public TeacherContext()
        {
            IsClassLockOpen = false; //播放旧版本.exe时，由于课堂消息在上一个版本构建处理的锁定状态指示不正确，这里先强制直接设置。
        }

        /// <summary>
        /// 当前状态
        /// </summary>
        public TeachCondition CurrentTeachCondition
        {
            get { return _currentTeachCondition; }
            // Only a real change notifies; assigning the current value again does nothing.
            set
            {
                if (_currentTeachCondition != value)
                {
                    _currentTeachCondition = value;
                    // Resolves the factory registered by AddIn.Start each time, so the setter
                    // needs that registration to exist; Refresh then shows or hides windows and
                    // raises them at once when the value is Normal.
                    CoreFactory.GetInstance().GetServiceFactory<ITeacherCenterServiceFactory>().FloatWindowService.Refresh(_currentTeachCondition);
                }
            }
        }
        /// <summary>
        /// 当前教材
        /// </summary>
        public RalmeNix.JsonModel.LessonPackage.GetLessonPackageList.LessonPackageInfo CurrentLessonPackage { get; set; }


        /// <summary>
        /// 标记是否为答题器模式，如果是PC不允许调用刷新班级列的接口
        /// </summary>
        public bool IsAnweModel { get; set; }
    }
}
