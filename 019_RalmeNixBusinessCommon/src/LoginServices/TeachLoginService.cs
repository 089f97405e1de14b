/*
 * Performs the teaching login handshake with the server and the matching logout, keeping the
 * session state in one shared instance. TeachLogin chooses ports, builds a login request from the
 * start-teaching arguments, and sends it with TeachLoginComplete as the callback. It then blocks
 * on an AutoResetEvent until the callback reaches a final outcome. Depending on the server result
 * code, the callback may show a prompt or a subject choice and resend the request through itself;
 * only a terminal branch sets the outcome and signals the event. The response, subject and term
 * kept from an accepted login are later read by TeachLogout and GetTeachingProperties.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.User.pcTeachingLogin;
using RalmeNix.JsonModel.User.pcTeachingLogout;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using RalmeNix.Core;
using AddinService.Interface.PrepareCenter;
using AddinService.Interface.PrepareCenter.Service;
using RalmeNix.BusinessCommon.TeachControlMessageServices;
using System.Windows;

namespace RalmeNix.BusinessCommon.LoginServices
{
    /// <summary>
    /// Each TeachLogin call overwrites the fields that its callback, the later logout and
    /// GetTeachingProperties read.
    /// </summary>
    internal class TeachLoginService : ITeachLoginService
    {
        private static TeachLoginService _instance;

        /// <summary>
        /// Replaced by a fresh unsignalled event at the start of every TeachLogin; the callback
        /// sets it once per login to release the waiting caller.
        /// </summary>
        private AutoResetEvent _teachloginAutoResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// Default values, replaced on each TeachLogin by the port search results.
        /// </summary>
        private int _projectionPort = 9101;
        private int _videoPort = 9100;

        private StartTeachingEventArgs _startTeachingArgs;

        /// <summary>
        /// Set to true at the start of each login and cleared by any failing or cancelled branch of
        /// the callback; it decides both the return value and whether resp is filled.
        /// </summary>
        private bool _success;
        private PcTeachingLoginResp _teachingLoginResp;
        /// <summary>
        /// Set only when the user cancels the ClassTeaching prompt, answers No to teaching without
        /// a curriculum, or makes no subject selection.
        /// </summary>
        private bool _isUserCancel;
        /// <summary>
        /// _schoolSection and _gradeId come from the caller's VncInfo, and _subjeceId and _termId
        /// come from the accepted login response; GetTeachingProperties returns all four.
        /// </summary>
        private string _schoolSection;
        private string _subjeceId;
        private string _gradeId;
        private string _termId;
        /// <summary>
        /// 获得服务实例
        /// </summary>
        /// <returns></returns>
        internal static TeachLoginService GetInstance()
        {
            // Created on the first call and returned unchanged afterwards; the private constructor
            // makes this the only way to get an instance.
            return _instance ?? (_instance = new TeachLoginService());
        }

        private TeachLoginService()
        {
        }

        #region ITeachLoginService 成员
        /// <summary>
        /// Set to true by every accepted-login branch of the callback; nothing in this class sets
        /// it back to false.
        /// </summary>
        public bool IS_InClass { get; set; }
        public DateTime StartClassTime { get; set; }
        /// <summary>
        /// 授课时的登陆方法
        /// </summary>
        /// <param name="args"></param>
        /// <param name="resp"></param>
        /// <param name="isUserCancel"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool TeachLogin(StartTeachingEventArgs args, out PcTeachingLoginResp resp, out string errorMessage, out bool isUserCancel)
        {
            // The class start time is stamped before any network work, so it is set even when the
            // login then fails.
            StartClassTime = new SystemTimeService().GetNow();
            // A new event per call means a Set left over from an earlier login cannot release this
            // call's wait early.
            _teachloginAutoResetEvent = new AutoResetEvent(false);
            _success = true;
            _isUserCancel = false;
            // If args, Context or VncInfo is missing, section and grade are cleared to empty
            // strings, so values from a previous login are not returned for these two.
            if (args != null && args.Context != null && args.Context.VncInfo != null)
            {
                _schoolSection = args.Context.VncInfo.schoolSection;
                _gradeId = args.Context.VncInfo.gradeId;
            }
            else
            {
                _gradeId = string.Empty;
                _schoolSection = string.Empty;
            }
            try
            {
                // resp starts as null and is replaced only when _success is still true after the
                // wait.
                resp = null;
                Log.Write(Log.LogType.Info, "正在鉴权", "");
                // The projection port is the result of a port search starting at 9101, kept at
                // 9101 or higher. For example, a result of 9104 is used as is, while any value
                // below 9101 falls back to 9101.
                _projectionPort = SocketUtils.GetFirstAvailablePort(9101);
                if (_projectionPort < 9101)
                {
                    _projectionPort = 9101;
                }
                
                // The video port uses a different search method starting at 9100 and is then held
                // at 9100 or lower. For example, a result of 9103 becomes 9100, while 9099 is
                // kept.
                _videoPort = SocketUtils.GetFirstAvailablePort1(9100);
                if (_videoPort > 9100)
                {
                    _videoPort = 9100;
                }
                // Stored in a field because the callback rebuilds requests from these arguments
                // when it resends.
                _startTeachingArgs = args;
                // 组建请求
                PcTeachingLoginReq req = new PcTeachingLoginReq();
                // With null args, the request is sent with only its default fields. When Context
                // is present, CurrentLoginUser.UserInfo and VncInfo must also be non-null, because
                // they are dereferenced without checks.
                if (_startTeachingArgs != null)
                {
                    if (_startTeachingArgs.TeachingLessonPackage != null)
                    {
                        req.lessonPackageId = _startTeachingArgs.TeachingLessonPackage.lessonPackageId;
                        if (_startTeachingArgs.TeachingLessonPackage.prepareLog != null) req.coursewareId = _startTeachingArgs.TeachingLessonPackage.prepareLog.preparelogId;
                    }
                   
                    req.isAnsweringMachine = _startTeachingArgs.IsAnswerModel ? "1" : "0";

                    if (_startTeachingArgs.Context != null)
                    {
                        req.userId = _startTeachingArgs.Context.CurrentLoginUser.UserInfo.userAccount;
                        req.classId = _startTeachingArgs.Context.VncInfo.classId;
                        req.width = _startTeachingArgs.Context.VncInfo.width.ToString();
                        req.height = _startTeachingArgs.Context.VncInfo.height.ToString();
                        req.port = _startTeachingArgs.Context.VncInfo.port.ToString();
                        req.ip = _startTeachingArgs.Context.VncInfo.iP;
                        req.projectionPort = _projectionPort.ToString();
                        req.screenCastPort = TeachControlMessageService.Port;
                        req.videoPort = _videoPort.ToString();
                        // The first attempt sends loginFlag "0"; the callback resends with "1"
                        // after the user confirms the ClassTeaching prompt.
                        req.loginFlag = "0";
                        // subjectId is set only when the current courseware has a non-empty one;
                        // otherwise it is left unset.
                        if (_startTeachingArgs.Context.CurrentCourseware != null && !string.IsNullOrEmpty(_startTeachingArgs.Context.CurrentCourseware.subjectId))
                        {
                            req.subjectId = _startTeachingArgs.Context.CurrentCourseware.subjectId;
                        }

                    }
                }

                // 执行请求
                IService<PcTeachingLoginReq, PcTeachingLoginResp> service =
                    BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PcTeachingLoginReq, PcTeachingLoginResp>();
                // Sent with TeachLoginComplete as the callback; the server's answer is handled
                // there, not in this method.
                service.GetJsonData(req, TeachLoginComplete, true);
            
                // Blocks the calling thread until a terminal branch of TeachLoginComplete calls
                // Set. Resends from the callback do not signal, so the wait covers the whole
                // prompt-and-retry sequence and returns only once the event is set.
                _teachloginAutoResetEvent.WaitOne(); // 等待请求结果

            }
            catch (Exception ex)
            {
                // Any exception while building or sending the request ends the login with false
                // and a null resp, without waiting.
                Log.Write(Log.LogType.Info, ex, "");
                resp = null;
                errorMessage = string.Empty;
                isUserCancel = false;
                return false;
            }

            // 设置返回参数
            if (_success)
            {
                resp = _teachingLoginResp;
            }
            // errorMessage is always returned empty; the user sees failure details through the tip
            // events raised in the callback.
            isUserCancel = _isUserCancel;
            errorMessage = string.Empty;
            return _success;
        }

        /// <summary>
        /// 登陆完成
        /// </summary>
        /// <param name="result"></param>
        /// <param name="resp"></param>
        /// <param name="ex"></param>
        private void TeachLoginComplete(bool result, PcTeachingLoginResp resp, Exception ex)
        {
            if (resp != null)
            {
                var args = new StartTeachingTipChangedArgs();
                // Each case either resends the login through this same method or ends the login by
                // signalling the event. Success leaves _success at the true value set in
                // TeachLogin.
                switch (resp.serverResult.resultCode)
                {
                    case ResultCodeEnum.ClassTeaching:
                        // The prompt uses the main window as owner. OK resends the same request
                        // with loginFlag "1"; Cancel ends the login as a user cancel.
                        DispatcherUtils.Invoke(() =>
                        {
                            if (MsgBoxService.MsgBoxService.ShowMsg(resp.serverResult.resultMessage,
                                         MsgButton.OkCancel, Application.Current.MainWindow,
                                         LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.OK)
                            {
                                PcTeachingLoginReq req2 = new PcTeachingLoginReq();
                                req2.isAnsweringMachine = _startTeachingArgs.IsAnswerModel ? "1" : "0";
                                // Unlike the first request, this rebuild dereferences
                                // TeachingLessonPackage and Context without null checks, so both
                                // must be present.
                                req2.lessonPackageId = _startTeachingArgs.TeachingLessonPackage.lessonPackageId;
          
                                if (_startTeachingArgs.TeachingLessonPackage.prepareLog != null) req2.coursewareId = _startTeachingArgs.TeachingLessonPackage.prepareLog.preparelogId;
                                req2.userId = _startTeachingArgs.Context.CurrentLoginUser.UserInfo.userAccount;
                                req2.classId = _startTeachingArgs.Context.VncInfo.classId;
                                req2.width = _startTeachingArgs.Context.VncInfo.width.ToString();
                                req2.height = _startTeachingArgs.Context.VncInfo.height.ToString();
                                req2.port = _startTeachingArgs.Context.VncInfo.port.ToString();
                                req2.ip = _startTeachingArgs.Context.VncInfo.iP;
                                req2.projectionPort = _projectionPort.ToString();
                                req2.screenCastPort = TeachControlMessageService.Port;
                                req2.videoPort = _videoPort.ToString();
                                req2.loginFlag = "1";
                                if (_startTeachingArgs.Context.CurrentCourseware != null && !string.IsNullOrEmpty(_startTeachingArgs.Context.CurrentCourseware.subjectId))
                                {
                                    req2.subjectId = _startTeachingArgs.Context.CurrentCourseware.subjectId;
                                }

                                // The resend is handled by this method again, which is why the
                                // event is not set on this path.
                                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PcTeachingLoginReq, PcTeachingLoginResp>().GetJsonData(req2, TeachLoginComplete, true);
                            }
                            else
                            {
                                _isUserCancel = true;
                                _success = false;
                                _teachloginAutoResetEvent.Set(); // 唤起
                            }
                        });
                        break;
                    // Codes 0, 1, 200 and SuccessWithoutResponeBody are all handled as an accepted
                    // login.
                    case 0:
                    case 1:
                    case 200:
                    case ResultCodeEnum.SuccessWithoutResponeBody:
                        // A scheduleId equal to SystemConstValue.DefaultScheduleId gets extra
                        // checks before it is accepted; any other scheduleId is accepted directly
                        // by the steps after this block.
                        if (resp.scheduleId == SystemConstValue.DefaultScheduleId)
                        {
                            // Accepted without a prompt only when VncInfo.isInClass is "1" and the
                            // logged-in userName equals VncInfo.teacherName. For example,
                            // isInClass "0" or a different teacher name falls through to the
                            // prompt.
                            if (_startTeachingArgs != null && _startTeachingArgs.Context != null && _startTeachingArgs.Context.VncInfo != null && !string.IsNullOrEmpty(_startTeachingArgs.Context.VncInfo.isInClass) && _startTeachingArgs.Context.CurrentLoginUser.UserInfo != null && _startTeachingArgs.Context.CurrentLoginUser != null && _startTeachingArgs.Context.VncInfo.isInClass == "1" && _startTeachingArgs.Context.CurrentLoginUser.UserInfo.userName == _startTeachingArgs.Context.VncInfo.teacherName)
                            {
                                // The multicast IP is stored on this path, the path at 299 and the
                                // path where the user confirms at the prompt.
                                ScreenCastService.GetInstance().mutiliCastIp = resp.multicastIp;
                                // Accepting stores the response for the logout and the subject and
                                // term for GetTeachingProperties, then marks the class as in
                                // progress.
                                IS_InClass = true;
                                _teachingLoginResp = resp;
                                _subjeceId = resp.subjectId;
                                _termId = resp.termId;
                                if (resp.userId == null)
                                {
                                    Log.Write(Log.LogType.Error, "授课登陆用户ID为空", "授课登陆");
                                }
                                // The tip event is wrapped so that a throwing handler cannot skip
                                // the Set below and leave TeachLogin waiting.
                                try
                                {
                                    args.Tip = Language.LanguageFactory.LanguageKeys.BusinessCommon_IdentificationSuccessful;
                                    SystemProcessControl.TeachingProcess.OnStartTeachingTipChanged(args);
                                }
                                catch { }
                                _teachloginAutoResetEvent.Set(); // 唤起
                                break;
                            }

                            // Otherwise the user decides. Yes accepts the login in the same way;
                            // No sends a logout for the loginId and scheduleId just received and
                            // ends the login as a user cancel.
                            DispatcherUtils.Invoke(() =>
                            {
                                if (MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("BusinessCommon_TeachingWithOutCurriculum"),
                                    MsgButton.YesNo, Application.Current.MainWindow,
                                    LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.Yes)
                                {
                                    ScreenCastService.GetInstance().mutiliCastIp = resp.multicastIp;
                                    IS_InClass = true;
                                    _teachingLoginResp = resp;
                                    _subjeceId = resp.subjectId;
                                    _termId = resp.termId;
                                    if (resp.userId == null)
                                    {
                                        Log.Write(Log.LogType.Error, "授课登陆用户ID为空", "授课登陆");
                                    }
                                    try
                                    {
                                        args.Tip = Language.LanguageFactory.LanguageKeys.BusinessCommon_IdentificationSuccessful;
                                        SystemProcessControl.TeachingProcess.OnStartTeachingTipChanged(args);
                                    }
                                    catch { }
                                }
                                else
                                {
                                    //无课程时不要上台
                                    var audienotlogin =
                                        BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                                            <PcTeachingLogoutReq, PcTeachingLogoutResp>();
                                    PcTeachingLogoutReq reqlogin = new PcTeachingLogoutReq();
                                    reqlogin.loginId = resp.loginId;
                                    reqlogin.scheduleId = resp.scheduleId;

                                    PcTeachingLogoutResp resp1;
                                    string msg;
                                    // The logout result in resp1 and msg is not examined; the
                                    // login fails whether or not the logout succeeds.
                                    audienotlogin.GetJsonData(reqlogin, out resp1, out msg, true);

                                    _isUserCancel = true;

                                    args = new StartTeachingTipChangedArgs();
                                    args.Tip = LanguageFactory.GetStringByKey("BusinessCommon_NotExistCurriculum");
                                    SystemProcessControl.TeachingProcess.OnStartTeachingTipChanged(args);
                                    _success = false;
                                }
                                // Signalled after either choice, from inside the dispatched
                                // delegate.
                                _teachloginAutoResetEvent.Set(); // 唤起
                            });

                            break;
                        }
                        ScreenCastService.GetInstance().mutiliCastIp = resp.multicastIp;
                        IS_InClass = true;
                        _teachingLoginResp = resp;
                        _subjeceId = resp.subjectId;
                        _termId = resp.termId;
                        if (resp.userId == null)
                        {
                            Log.Write(Log.LogType.Error, "授课登陆用户ID为空", "授课登陆");
                        }
                        try
                        {
                            args.Tip = Language.LanguageFactory.LanguageKeys.BusinessCommon_IdentificationSuccessful;
                            SystemProcessControl.TeachingProcess.OnStartTeachingTipChanged(args);
                        }
                        catch { }
                        _teachloginAutoResetEvent.Set(); // 唤起
                        break;
                    // The prepare center is asked to pick a subject for the school section stored
                    // by TeachLogin. If it succeeds, the request is resent with that subjectId and
                    // loginFlag "0"; otherwise the server message is shown and the login ends as a
                    // user cancel.
                    case ResultCodeEnum.NotSetSubject:
                        IPrepareCenterService prepareCenterService =
                            CoreFactory.GetInstance().GetServiceFactory<IPrepareCenterServiceFcatory>().
                                GetPrepareCenterService();
                        // Filled through the out argument inside the dispatched delegate and used
                        // there for the resend.
                        string subjectId = null;
                        DispatcherUtils.Invoke(() =>
                        {
                            if (prepareCenterService.SelectedSubjectId(_schoolSection, out subjectId)) // 用来检查是否需要选择
                            {
                                PcTeachingLoginReq req2 = new PcTeachingLoginReq();
                                req2.isAnsweringMachine = _startTeachingArgs.IsAnswerModel ? "1" : "0";
                                req2.lessonPackageId = _startTeachingArgs.TeachingLessonPackage.lessonPackageId;
                                if (_startTeachingArgs.TeachingLessonPackage.prepareLog != null) req2.coursewareId = _startTeachingArgs.TeachingLessonPackage.prepareLog.preparelogId;
                                req2.userId = _startTeachingArgs.Context.CurrentLoginUser.UserInfo.userAccount;
                                req2.classId = _startTeachingArgs.Context.VncInfo.classId;
                                req2.width = _startTeachingArgs.Context.VncInfo.width.ToString();
                                req2.height = _startTeachingArgs.Context.VncInfo.height.ToString();
                                req2.port = _startTeachingArgs.Context.VncInfo.port.ToString();
                                req2.ip = _startTeachingArgs.Context.VncInfo.iP;
                                req2.projectionPort = _projectionPort.ToString();
                                req2.screenCastPort = TeachControlMessageService.Port;
                                req2.videoPort = _videoPort.ToString();
                                req2.loginFlag = "0";
                                req2.subjectId = subjectId;

                                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PcTeachingLoginReq, PcTeachingLoginResp>().GetJsonData(req2, TeachLoginComplete, true);
                            }
                            else
                            {
                                _isUserCancel = true;
                                args = new StartTeachingTipChangedArgs();
                                args.Tip = resp.serverResult.resultMessage;
                                SystemProcessControl.TeachingProcess.OnStartTeachingTipChanged(args);
                                _success = false;
                                _teachloginAutoResetEvent.Set(); // 唤起
                            }
                        });
                        break;
                    // A missing curriculum fails without a prompt; unlike the user-cancel paths,
                    // _isUserCancel stays false here.
                    case ResultCodeEnum.NotExistCurriculum:
                        args = new StartTeachingTipChangedArgs();
                        args.Tip = LanguageFactory.GetStringByKey("BusinessCommon_NotExistCurriculum");
                        SystemProcessControl.TeachingProcess.OnStartTeachingTipChanged(args);
                        _success = false;
                        _teachloginAutoResetEvent.Set(); // 唤起
                        break;
                    // Shows the server message and fails; the tip is wrapped so the Set still runs
                    // if a handler throws.
                    case ResultCodeEnum.NetError:
                        _success = false;
                        try
                        {
                            args = new StartTeachingTipChangedArgs();
                            args.Tip = resp.serverResult.resultMessage;
                            SystemProcessControl.TeachingProcess.OnStartTeachingTipChanged(args);
                        }
                        catch (Exception)
                        {
                        }
                        _teachloginAutoResetEvent.Set(); // 唤起
                        break;
                    default:
                        // When an exception was reported, it is logged and its message shown as a
                        // tip. The thread then sleeps three seconds before a second tip with the
                        // server message is raised.
                        if (ex != null)
                        {
                            Log.Write(Log.LogType.Error, ex, string.Empty, "PcTeachLogin");
                            try
                            {
                                DispatcherUtils.Invoke(() =>
                                {
                                    args = new StartTeachingTipChangedArgs();
                                    args.Tip = ex.Message;
                                    SystemProcessControl.TeachingProcess.OnStartTeachingTipChanged(args);
                                });
                            }
                            catch (Exception)
                            {
                            }
                            System.Threading.Thread.Sleep(3000);
                        }
                        try
                        {
                            args = new StartTeachingTipChangedArgs();
                            args.Tip = resp.serverResult.resultMessage;
                            SystemProcessControl.TeachingProcess.OnStartTeachingTipChanged(args);
                        }
                        catch (Exception)
                        {
                        }
                        _success = false;
                        _teachloginAutoResetEvent.Set(); // 唤起
                        break;
                }
            }
            else
            {
                // A null response counts as a failure: the exception is logged and the waiting
                // caller is released.
                Log.Write(Log.LogType.Error, ex, string.Empty, "PcTeachLogin");
                _success = false;
                _teachloginAutoResetEvent.Set(); // 唤起
            }
        }

        /// <summary>
        /// 授课的登出方法
        /// </summary>
        /// <param name="context"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool TeachLogout(IContext context, out string errorMessage)
        {
            // The request is passed to AsyncInvokeUtils.Invoke, and exceptions passed to the
            // second delegate are only logged. The method returns true with an empty errorMessage
            // however the logout request turns out.
            AsyncInvokeUtils.Invoke(() =>
            {
                // 执行请求
                IService<PcTeachingLogoutReq, PcTeachingLogoutResp> service =
                    BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PcTeachingLogoutReq, PcTeachingLogoutResp>();
                PcTeachingLogoutReq req = new PcTeachingLogoutReq();
                // loginId comes from the last accepted login response and is not cleared here, so
                // a later logout reuses the same value. Without an accepted login, the request
                // goes out without a loginId.
                if(_teachingLoginResp!=null)
                {
                    req.loginId = _teachingLoginResp.loginId;
                }
                // scheduleId is taken from the logged-in user in the given context, not from the
                // login response; context itself must be non-null.
                if(context.CurrentLoginUser!=null&&context.CurrentLoginUser.UserInfo!=null)
                {
                    req.scheduleId = context.CurrentLoginUser.UserInfo.scheduleId;
                }

                PcTeachingLogoutResp resp;
                string msg;
                service.GetJsonData(req, out resp, out msg, true);
                Log.Write(Log.LogType.Info, "授课登出", "下课流程", "FinishClass");
            }, (ex) =>
            {
                if (ex != null)
                {
                    Log.Write(Log.LogType.Error, ex.Message, "下课异常", "FinishClass");
                }
            });
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// schoolSection and gradeId reflect the arguments of the last TeachLogin. subjectId and
        /// termid keep their values from the most recent accepted login and are null before one.
        /// </summary>
        public void GetTeachingProperties(out string schoolSection, out string gradeId, out string subjectId, out string termid)
        {
            schoolSection = _schoolSection;
            subjectId = _subjeceId;
            gradeId = _gradeId;
            termid = _termId;
        }
        #endregion
    }
}
