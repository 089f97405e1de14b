/*
 * Holds the process-wide prepare-center context and handles the notify-icon logout and exit
 * actions. Run copies the host context into the shared PrepareContext, pushes it to the context
 * manager, stores the version and enables the icon button. Logout and exit both run on the UI
 * thread. If a class is in progress they finish it, then log the system out, and then either
 * restart or shut down the application. GetSsiUrl builds a single-sign-on URL whose credentials
 * are DES-encrypted with a key taken from the current time.
 */
using System;
using System.Windows;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Context;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.PrepareCenter
{
    public static  class PrepareCenterBootstrapper
    {
        private static PrepareContext _prepareContext;
        public static string StrVersion { get; set; }
        /// <summary>
        /// The static constructor runs once, on the first use of this class. The notify-icon
        /// handlers are therefore only attached after some member, such as Run or PrepareContext,
        /// has been touched.
        /// </summary>
        static PrepareCenterBootstrapper()
        {
            BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().LoginOutEvent += NotifyIconService_LoginOutEvent;
            BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().ExitSystemEvent += NotifyIconService_ExitSystemEvent;
        }

        /// <summary>
        /// Run copies the context before it stores the version, so StrVersion is still unset while
        /// InitContext runs.
        /// </summary>
        public static  void Run(string version, IContext context)
        {
            InitContext(context);
            StrVersion = version;
            BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().IconButtonEnable("101");
        }

        /// <summary>
        /// 备课上下文
        /// </summary>
        public static  PrepareContext PrepareContext
        {
            // The context is created lazily on first access and the same instance is shared by
            // every caller, including the dialogs.
            get { return _prepareContext ?? (_prepareContext = new PrepareContext()); }
        }

        /// <summary>
        /// 初始化单例上下文
        /// </summary>
        /// <param name="context"></param>
        public static void InitContext(IContext context)
        {
            // With a null context no fields are copied, but the existing shared context is still
            // sent to the context manager below.
            if (context != null)
            {
                PrepareContext.RunType = context.RunType;
                PrepareContext.SystemModel = context.SystemModel;
                PrepareContext.TeachModel = context.TeachModel;
                PrepareContext.LoginID = context.LoginID;
                PrepareContext.CurrentLoginUser = context.CurrentLoginUser;
                PrepareContext.UserTeachingInfo = context.UserTeachingInfo;
                PrepareContext.UserTeachingInfos = context.UserTeachingInfos;
                PrepareContext.CurrentCourseware = context.CurrentCourseware;
                PrepareContext.CurrentLessonPackage = context.CurrentLessonPackage;
                PrepareContext.Proxy = context.Proxy;
                PrepareContext.SystemConfig = context.SystemConfig;
                PrepareContext.VncInfo = context.VncInfo;
                PrepareContext.IsLicenseExpired = context.IsLicenseExpired;
                // Environment is always forced to PrepareCenter, whatever the incoming context
                // holds.
                PrepareContext.Environment = ResourceEnvironment.PrepareCenter;
            }
            BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateContext(PrepareContext);
        }

        /// <summary>
        /// 注销
        /// </summary>
        public static void LoginOut()
        {
            BusinessLaunchCommonFactory.GetInstance().GetLocalUserService().Logout();
            // The local user service logs out first, on the calling thread. The class-finish and
            // system-logout steps then run on the UI dispatcher.
            DispatcherUtils.Invoke((() =>
            {
                string msg = null;

                // A class still in progress must be finished before logout. The in-class flag is
                // cleared even when finishing fails, and that failure is only logged.
                if (BusinessFactory.GetInstance().GetTeachLoginService().IS_InClass)
                {
                    if (!SystemProcessControl.FinishClass(PrepareContext, out msg))
                        Log.Write(Log.LogType.Warn, msg, "下课有错");
                    BusinessFactory.GetInstance().GetTeachLoginService().IS_InClass = false;
                }

                if (!LauchProcessControl.LoginoutSystem(PrepareContext, out msg))
                    Log.Write(Log.LogType.Warn, msg, "登出有错");
                // After logout the application restarts, so the user can log in again. Exit shuts
                // down instead.
                ApplicationManager.ReStart();
            }));
        }

        /// <summary>
        /// 退出系统
        /// </summary>
        public static void Exit()
        {
            DispatcherUtils.Invoke((() =>
            {
                string msg = null;
                if (BusinessFactory.GetInstance().GetTeachLoginService().IS_InClass)
                {
                    if (!SystemProcessControl.FinishClass(PrepareContext, out msg))
                        Log.Write(Log.LogType.Warn, msg, "下课有错");
                    BusinessFactory.GetInstance().GetTeachLoginService().IS_InClass = false;
                }

                if (!LauchProcessControl.LoginoutSystem(PrepareContext, out msg))
                    Log.Write(Log.LogType.Warn, msg, "登出有错");
                // A failed logout is only logged, and shutdown goes ahead anyway.
                Application.Current.Shutdown();
            }));
        }


        /// <summary>
        /// 退出系统处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void NotifyIconService_ExitSystemEvent(object sender, EventArgs e)
        {
            Exit();
        }

        /// <summary>
        /// 注销事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        static void NotifyIconService_LoginOutEvent(object sender, AddinService.EventArgs.BusinessCommon.RunTimeProcessPart.LoginOutEventArgs arg)
        {
            // The user must confirm with OK. Cancel or closing the box leaves the session
            // untouched.
            if (MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.PrepareCenter_CheckLogOut, MsgButton.OkCancel, Application.Current.MainWindow, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.OK)
            {
                LoginOut();
            }
        }

        /// <summary>
        /// 设置自动登录信息
        /// </summary>
        /// <param name="autoLogin"></param>
        /// <param name="userId"></param>
        /// <param name="userCode"></param>
        /// <param name="userPass"></param>
        /// <param name="orgId"></param>
        /// <param name="logId"></param>
        public static void SetPrepareAutoLoginInfo(bool autoLogin, string userId, string userCode, string userPass, string orgId, string logId)
        {
            // The auto-login values are only stored in the private properties below. Nothing in
            // this class reads them.
            _autoLogin = autoLogin;
            _userId = userId;
            _userCode = userCode;
            _userPass = userPass;
            _orgId = orgId;
            _logId = logId;
        }

        private static bool _autoLogin { set; get; }
        private static string _userId { get; set; }
        private static string _userCode { get; set; }
        private static string _userPass { get; set; }
        private static string _orgId { get; set; }
        private static string _logId { get; set; }

        /// <summary>
        /// 获取ssiUrl地址信息
        /// </summary>
        /// <param name="url"></param>
        /// <param name="backUrl"></param>
        /// <returns></returns>
        public static string GetSsiUrl(string url, string backUrl)
        {
            // The current system time formatted as day, hour, minute and second is used as the DES
            // key. For example, the 5th at 14:03:09 gives "05140309".
            string timespan = Convert.ToDateTime(BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow()).ToString("ddHHmmss");
            string code = DesUtils.EncryptDes(PrepareContext.LoginID, timespan);
            // This line needs CurrentLoginUser and its UserInfo to be set, because it reads them
            // directly. The orgId lookup below does check for null.
            string pass = DesUtils.EncryptDes(PrepareContext.CurrentLoginUser.UserInfo.userPass, timespan);
            var language = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();
            // Only a null backUrl leaves out the backUrl parameter. An empty string still adds
            // "&backUrl=".
            if (backUrl == null)
            {
                url = url +
                   "?usercode=" + code +
                   "&userpass=" + pass+
                   "&locale="+language;
            }
            else
            {
                // backUrl is added as given, without encryption or escaping.
                url = url +
                    "?usercode=" + code +
                   "&userpass=" + pass +
                  "&backUrl=" + backUrl
                   + "&locale=" + language;
            }
            var orgId = string.Empty;
            if (PrepareContext.CurrentLoginUser != null && PrepareContext.CurrentLoginUser.UserInfo != null)
            {
               orgId=  PrepareContext.CurrentLoginUser.UserInfo.schoolId;
            }
            // When no user info is available, the empty orgId is still encrypted with the same key
            // and added.
            url = url + "&orgId=" + MelroRex.LaunchUtils.DesUtils.EncryptDes(orgId, timespan);
            return url;
        }
    }
}
