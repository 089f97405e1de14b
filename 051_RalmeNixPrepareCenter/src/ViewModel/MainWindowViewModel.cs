/*
 * Backs the main teaching-center window with bindable user details, online state, detection
 * results, badge counts and button visibility, and each setter raises a property-change
 * notification by name. The constructor subscribes to messenger keys for run-type changes,
 * download refreshes and head-image updates. Going online runs through OnLineCommand_Execute,
 * which links to the server and then publishes MSG_RUNTYPE_CHANGING. RunTypeChanged handles that
 * key: it may run a server login through PrepareLogin and LoginCallback, and it publishes
 * MSG_RUNTYPE_CHANGED either directly or from the callback. StartDetect arms a one-shot timer
 * whose handler starts environment detection and an optional announcement request; DetectComplete
 * then records results and uploads device data, and StopDetect ends both. PartLoginOut saves
 * download state when the user logs out.
 */
using AddinService.Enum;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Context;
using AddinService.Interface.Runtime;
using AddinService.Message;
using RalmeNix.UIResources.Enums;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.BusinessCommon.Ribbon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.DataAcquisition.SubmitDeviceAndSoftWare;
using RalmeNix.JsonModel.DataAcquisition.SubmitDeviceInfo;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Message.getSystemPublishMessage;
using RalmeNix.JsonModel.Other.IsBinding;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Other.UnBinding;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.PrepareCenter.Business;
using RalmeNix.PrepareCenter.ViewModel.EnviromentDetect;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using RalmeNix.Core.Interface.Message;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.PrepareCenter.ViewModel
{
    /// <summary>
    /// 主窗口视图模型
    /// </summary>
    public class MainWindowViewModel : PartBase,ILoginOutPart
    {
        #region 视图变量

        private String _loginUserName;

        /// <summary>
        /// 登录用户名
        /// </summary>
        public String LoginUserName
        {
            get { return _loginUserName; }
            set
            {
                _loginUserName = value;
                // Notifies on every assignment, even when the value is unchanged; DetectInfo and
                // the visibility properties compare first and skip equal values.
                RaisePropertyChanged("LoginUserName");
            }
        }

        private string _userIntegral;
        /// <summary>
        /// Holds the user's points as the raw string copied from the login record in InitUserInfo,
        /// with no parsing.
        /// </summary>
        public string UserIntegral
        {
            get { return _userIntegral; }
            set
            {
                _userIntegral = value;
                RaisePropertyChanged("UserIntegral");
            }
        }

        private string _userIntegralRank;
        public string UserIntegralRank
        {
            get { return _userIntegralRank; }
            set
            {
                _userIntegralRank = value;
                RaisePropertyChanged("UserIntegralRank");
            }
        }

        private string _loginUserHeadIco;

        public string LoginUserHeadIco
        {
            // Only null is replaced with the packaged default head image; an empty string is
            // returned as it is. If InitUserInfo assigns a null faceLocalPath, the setter notifies
            // and the next read stores and returns the default path.
            get { return _loginUserHeadIco ?? (_loginUserHeadIco = "/RalmeNix.UIResources;component/Resources/Images/HeadDefault.png"); }
            set
            {
                _loginUserHeadIco = value;
                RaisePropertyChanged("LoginUserHeadIco");
            }
        }

        /// <summary>
        /// Set from the constructor, from the OnLineCommand server callback and from
        /// RunTypeChanged; OnLineCommand_Execute reads it to decide whether to act at all.
        /// </summary>
        private bool _isOnLine;

        /// <summary>
        /// 是否在线
        /// </summary>
        public bool IsOnLine
        {
            get
            {
                return _isOnLine;
            }
            set
            {
                _isOnLine = value;
                RaisePropertyChanged("IsOnLine");
            }
        }


        private String _version;

        /// <summary>
        /// 教学中心版本号
        /// </summary>
        public String Version
        {
            get
            {
                // Re-read from the bootstrapper's static version string on every get; there is no
                // setter and no notification, so bindings only see the value current when they
                // read it.
                _version = PrepareCenterBootstrapper.StrVersion;
                return _version;
            }
        }


        private String _detectInfo = String.Empty;
        /// <summary>
        /// 检测信息
        /// </summary>
        public String DetectInfo
        {
            get { return _detectInfo; }
            set
            {
                // Skips the notification when the text is unchanged; DetectComplete assigns this
                // through the dispatcher.
                if (value != _detectInfo)
                {
                    _detectInfo = value;
                    RaisePropertyChanged("DetectInfo");
                }
            }

        }

        private string _detectNumber;


        /// <summary>
        /// 检测信息 需要处理的个数
        /// </summary>
        public string DetectNumber
        {
            get { return _detectNumber; }
            set
            {
                // Receives the decimal count computed in DetectComplete, for example "2", and is
                // set even when that count is zero.
                _detectNumber = value;
                RaisePropertyChanged("DetectNumber");
            }
        }



        /// <summary>
        /// 取消绑定按钮是否显示
        /// </summary>
        private String _appid;
        public String Appid
        {
            get { return _appid; }
            set
            {
                // Setting a non-empty id calls CheckIsBind at once, which waits for a server reply
                // before returning and may change UnBindingVisibility. Null or empty leaves the
                // button state as it was, and Appid itself raises no notification.
                _appid = value;
                if (!string.IsNullOrEmpty(_appid))
                    CheckIsBind();
            }
        }

        /// <summary>
        /// Starts hidden; only CheckIsBind and UnBinding change it, both from server replies.
        /// </summary>
        private Visibility _unBindingVisibility = Visibility.Collapsed;

        public Visibility UnBindingVisibility
        {
            get
            {
                return _unBindingVisibility;
            }
            set
            {
                if (value != _unBindingVisibility)
                {
                    _unBindingVisibility = value;
                    RaisePropertyChanged("UnBindingVisibility");
                }
            }
        }

        /// <summary>
        /// 环境检测是否显示
        /// </summary>
        private Visibility _detectVisibility = Visibility.Collapsed;

        public Visibility DetectVisibility
        {
            get
            {
                return _detectVisibility;
            }
            set
            {
                if (value != _detectVisibility)
                {
                    _detectVisibility = value;
                    RaisePropertyChanged("DetectVisibility");
                }
            }
        }
        /// <summary>
        /// 机器人状态是否显示
        /// </summary>
        private Visibility _robotVisibility;
        /// <summary>
        /// Left at the enum default, which for WPF Visibility is Visible, unless the constructor
        /// collapses it from configuration.
        /// </summary>
        public Visibility RobotVisibility
        {
            get
            {
                return _robotVisibility;
            }
            set
            {
                if (value != _robotVisibility)
                {
                    _robotVisibility = value;
                    RaisePropertyChanged("RobotVisibility");
                }
            }
        }


        //侧面二维码地址
        private string _questionQRCode;
        public string QuestionQRCode
        {
            get
            {
                // A null or empty field is filled from ServerUriService.FeedBackUrl on read. If
                // that URL is also empty, the lookup repeats on each get, and no notification is
                // raised when the field is filled.
                if (String.IsNullOrEmpty(_questionQRCode))
                {
                    _questionQRCode = ServerUriService.FeedBackUrl;
                    return _questionQRCode;
                }
                return _questionQRCode;
            }
            set
            {
                _questionQRCode = value;
                RaisePropertyChanged("QuestionQRCode");
            }
        }


        /// <summary>
        /// 我的下载数量
        /// </summary>
        private string _myDownloadNumber;
        /// <summary>
        /// Badge text written by RefreshLocalDownloadNumber: empty for no active tasks, the count
        /// up to nine, otherwise "9+".
        /// </summary>
        public string MyDownloadNumber
        {
            get
            {
                return _myDownloadNumber;
            }
            set
            {
                _myDownloadNumber = value;
                RaisePropertyChanged("MyDownloadNumber");
            }
        }

        /// <summary>
        /// 我的通知数量
        /// </summary>
        private string _myNotifyNumber;
        /// <summary>
        /// Written by GetHasMessage as "0" or the number of messages in the returned list; that
        /// request asks for a page of two.
        /// </summary>
        public string MyNotifyNumber
        {
            get
            {
                return _myNotifyNumber;
            }
            set
            {
                _myNotifyNumber = value;
                RaisePropertyChanged("MyNotifyNumber");
            }
        }

        #endregion

        /// <summary>
        /// 检测服务
        /// </summary>
        private readonly IDetectService _detectService = BusinessFactory.GetInstance().GetdDetectService();

        /// <summary>
        /// Each handler is registered with this instance as the recipient, so messenger traffic
        /// reaches this view model from the moment it is built. The online flag is then seeded from
        /// the current run type, and robot visibility from configuration.
        /// </summary>
        public MainWindowViewModel()
        {
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            // OnLineCommand_Execute publishes this same key after a successful link;
            // RunTypeChanged is the handler registered for it here.
            messangerService.GetMessanger().Register<RunType>(SystemMsg.MSG_RUNTYPE_CHANGING, RunTypeChanged,
                                                              this);

            // This registration takes no payload: the download list is recounted from
            // LocalDownloadManager whenever the message arrives.
            messangerService.GetMessanger().Register(LocalDownloadMsg.MSG_REFRESHDOWNLOADVIEW,
                                                     RefreshLocalDownloadNumber, this);
            // The payload is the new head-image path; ChangeHead ignores null or empty paths.
            messangerService.GetMessanger().Register<string>(SystemMsg.MSG_REFRESHUSERHEAD,
                                                             ChangeHead, this);

            // Any run type other than Offline counts as online, so SkipLogin also starts with
            // IsOnLine true.
            IsOnLine = PrepareCenterBootstrapper.PrepareContext.RunType != RunType.Offline;
            //检测机器人模块状态
            string state = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.XTJXZX_Robot_IsEnabled, false);
            // Only the exact value "0" hides the robot status. A null, empty or any other value
            // leaves the default Visible in place.
            if (!string.IsNullOrEmpty(state))
            {
                if (state.Equals("0"))
                    RobotVisibility = Visibility.Collapsed;
            }
        }

        #region 上线、下线命令

        private ICommand _onLineCommand;

        public ICommand OnLineCommand
        {
            // Created on first read and cached, so the view binds to one command instance.
            get { return _onLineCommand ?? (_onLineCommand = new RelayCommand(OnLineCommand_Execute)); }
        }

        /// <summary>
        /// 处理上线逻辑
        /// </summary>
        private void OnLineCommand_Execute()
        {
            // Already online means nothing to do, so the command only acts from the offline state.
            if (IsOnLine)
            {
                return;
            }
            IServerConfigService serverService = BusinessLaunchCommonFactory.GetInstance().GetServerConfigService();
            serverService.EndLinkHeartBeat();
            serverService.TryTryLinkServer(false, b =>
            {
                if (b)
                {
                    try
                    {
                        // ChangeRunType runs before the flag is set. If it or any later step in
                        // this block throws, the catch resets IsOnLine to false, even if it had
                        // already been set to true.
                        BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().ChangeRunType();
                        IsOnLine = true;
                        // Tray icon work is wrapped in DispatcherUtils.Invoke so it runs on the UI
                        // thread whichever thread delivers the link callback.
                        DispatcherUtils.Invoke(() =>
                        {
                            BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().IconButtonEnable("111");
                            BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().ShowOnline();
                        });
                        // Publishing Online sends control into RunTypeChanged, which calls
                        // ChangeRunType again and may start PrepareLogin.
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                                SystemMsg.MSG_RUNTYPE_CHANGING,
                                RunType.Online);
                    } catch (Exception e) {
                        IsOnLine = false;
                        // Logs the stack trace together with a fixed message; the exception text
                        // itself is not written.
                        Log.Write(Log.LogType.Error, e.StackTrace,"CCELoginService.ChangeRunType 发生异常");
                    }
                }
                else
                {
                    IsOnLine = false;
                    // A failed link keeps the offline state and shows a localized
                    // connection-failure popup.
                    MsgBoxService.ShowPopupMsg(Language.LanguageFactory.LanguageKeys.PrepareCenter_FailedConnectServer, true);
                }
                // Runs after either branch, so the heartbeat resumes whether or not the link
                // attempt succeeded.
                serverService.StartLinkHeartBeat();
            });
        }

        #endregion

        /// <summary>
        /// 初始化用户信息
        /// </summary>
        public void InitUserInfo()
        {
            // Requires PrepareContext.CurrentLoginUser and its UserInfo to be set; a null at
            // either level throws NullReferenceException here.
            LoginUserName = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userName;
            LoginUserHeadIco = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.faceLocalPath;
            UserIntegral = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userIntegral;
            UserIntegralRank = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userIntegralRank;
        }

        #region 启动、停止视图检测定时器

        /// <summary>
        /// Replaced by each StartDetect call; StopDetect acts on whichever timer this field holds
        /// at that time.
        /// </summary>
        private Timer _detectTimer;


        /// <summary>
        /// Callback supplied to StartDetect for the announcement reply; when it is null, the timer
        /// handler sends no announcement request.
        /// </summary>
        private Action<bool, GetSystemPublishMessageRsp, Exception> _popMessageComplete;
        /// <summary>
        /// 开始检测定时器
        /// </summary>
        public void StartDetect(Action<bool, GetSystemPublishMessageRsp, Exception> complete)
        {
            _popMessageComplete = complete;
            // With AutoReset false, Elapsed fires once, 3000 ms (3 seconds) after Start. A
            // System.Timers.Timer with no SynchronizingObject raises Elapsed on a thread-pool
            // thread, which is why later UI updates go through DispatcherUtils.
            _detectTimer = new Timer { Interval = 3000, AutoReset = false };
            _detectTimer.Elapsed += DetectTimerOnElapsed;
            _detectTimer.Start();
        }

        /// <summary>
        /// 检测指定延后时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="elapsedEventArgs"></param>
        private void DetectTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            IRecordCommonService service = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            SubmitUseRecordCommonReq req = service.GetReq(RecordCommonType.JXZX_XTCK_HJJC_05);
            // Marks the start of detection with actionType "1"; DetectComplete sends "2" for the
            // same record type. Both require GetReq to return at least one entry in useRecordList.
            req.useRecordList[0].actionType = "1";
            service.SubmitRecordCommon(RecordCommonType.JXZX_XTCK_HJJC_05, req);

            // DetectComplete is passed as the completion callback and receives the per-item result
            // codes.
            _detectService.StartDetect(DetectComplete);


            //弹出公告消息
            if (_popMessageComplete!=null)
            {
                UserInfo userInfo = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
                // Announcement query of type "1" scoped to the user's organization and account.
                // The reply goes straight to the caller's callback, whereas GetHasMessage queries
                // type "2".
                GetSystemPublishMessageReq req1 = new GetSystemPublishMessageReq { type = "1", orgId = userInfo.orgId, userAccount = userInfo.userAccount };
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSystemPublishMessageReq, GetSystemPublishMessageRsp>().GetJsonData(req1,_popMessageComplete,true);
            }
        }

        /// <summary>
        /// 立刻停止定时器
        /// </summary>
        public void StopDetect()
        {
            // Works even if StartDetect was never called. The handler is removed before stopping,
            // and the detection service is stopped in every case.
            if (_detectTimer != null)
            {
                _detectTimer.Elapsed -= DetectTimerOnElapsed;
                _detectTimer.Stop();
            }
            _detectService.Stop();
        }

        #endregion

        /// <summary>
        /// 刷新头像
        /// </summary>
        /// <param name="headPath"></param>
        private void ChangeHead(string headPath)
        {
            // Skipping blank paths keeps the current image, since the getter replaces only null
            // with the default and an empty string would show no image.
            if (string.IsNullOrEmpty(headPath))
            {
                return;
            }
            LoginUserHeadIco = headPath;
        }
        /// <summary>
        /// Remembers the run type passed to RunTypeChanged so LoginCallback, which completes later,
        /// can publish MSG_RUNTYPE_CHANGED with it.
        /// </summary>
        private RunType runTypeTemp;
        /// <summary>
        /// 运行状态改变时改变
        /// </summary>
        /// <param name="runType"></param>
        private void RunTypeChanged(RunType runType)
        {
            runTypeTemp = runType;
            // Only Offline shows the offline tray state; every other value, including SkipLogin,
            // shows online.
            if (runType == RunType.Offline)
            {
                BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().ShowOffline();
            }
            else
            {
                BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().ShowOnline();
            }
            
            // Set only for Online and SkipLogin. A run type not listed in the switch leaves
            // IsOnLine unchanged and needs no login.
            bool needLogin = false;

            switch (runType) {
                case RunType.Offline:
                    BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().Offline();
                    IsOnLine = false;
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("PrepareCenter_UserOffline"), true);
                    break;
                case RunType.Online:
                    BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().ChangeRunType();
                    IsOnLine = true;
                    needLogin = true;
                    break;
                case RunType.SkipLogin:
                    BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().ChangeRunType();
                    IsOnLine = true;
                    needLogin = true;
                    break;
            }


            ICCELoginService ccs = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService();
            // A server login is started only when a login is needed and no prepare-log id exists
            // yet. For example, the first switch to Online with an empty id goes to PrepareLogin;
            // a later switch that already has an id takes the else branch.
            if (String.IsNullOrEmpty(ccs.GetPrepareLogId()) && needLogin)
            {
                LoginResp resp = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser;
                // Reuses the stored login id and password with an empty third argument. In this
                // branch, MSG_RUNTYPE_CHANGED is published from LoginCallback instead of here.
                ccs.PrepareLogin(resp.loginId,resp.UserInfo.userPass,"",LoginCallback);
            }
            else
            {
                // The online popup is shown only when online, but MSG_RUNTYPE_CHANGED is published
                // for every run type, Offline included.
                if (IsOnLine)
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("PrepareCenter_UserOnline"), true);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                                SystemMsg.MSG_RUNTYPE_CHANGED,
                                runType);
            }
        }

        /// <summary>
        /// Only a response whose serverResult is present with resultCode 0 gets past the checks. A
        /// null response, a missing serverResult and every non-zero code all end in LoginFailed, so
        /// the listed codes share the outcome of the general non-zero check. The exception argument
        /// is not examined.
        /// </summary>
        private void LoginCallback(LoginResp userInfo, Exception e)
        {
            if (userInfo == null)
            {
                LoginFailed();
                return;
            }
            if (userInfo.serverResult != null)
            {
                //遇到 172005(用户账户已被冻结),172006(用户账户不存在),172025(认证中心与用户中心用户关联信息不一致)
                //  校验登录失败直接退出
                if (userInfo.serverResult.resultCode == 172005 ||
                    userInfo.serverResult.resultCode == 172006 ||
                    userInfo.serverResult.resultCode == 172025)
                {
                    LoginFailed();
                    return;
                }
                //遇到 111702(版本验证不通过),172003(认证请求无权限),172007(学校未授权),直接退出
                else if (userInfo.serverResult.resultCode == 111702 || userInfo.serverResult.resultCode == 172003 || userInfo.serverResult.resultCode == 172007)
                {
                    LoginFailed();
                    return;
                }
                //遇到不成功直接退出
                else if (userInfo.serverResult.resultCode != 0)
                {
                    LoginFailed();
                    return;
                }
            }
            else
            {
                LoginFailed();
                return;
            }
            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("PrepareCenter_UserOnline"), true);
            // Copies the password held by the current session into the new login record before
            // ChangeUser stores it, so the stored user keeps that password instead of the one in
            // the response.
            userInfo.UserInfo.userPass = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userPass;
            // Passes the current login id and the remember-password and auto-login flags from the
            // existing session, so those choices carry over to the refreshed user record.
            BusinessLaunchCommonFactory.GetInstance().GetLocalUserService().ChangeUser(userInfo, PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.loginId, PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.IsRemeberPass, PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.IsAutoLogin, true);
            // Publishes the run type saved by RunTypeChanged, completing the change that was
            // deferred while the login ran.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                                SystemMsg.MSG_RUNTYPE_CHANGED, runTypeTemp);
        }

        private void LoginFailed()
        {
            // The failure message is shown before the logout call; once it fails, the whole
            // session is logged out rather than kept in its previous state.
            MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_UserCheckFailed"),
                      LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.WindowModal);
            //退出
            PrepareCenterBootstrapper.LoginOut();
        }

        /// <summary>
        /// 检测完成
        /// </summary>
        /// <param name="ints"></param>
        private void DetectComplete(int[] ints)
        {
            IRecordCommonService service = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            SubmitUseRecordCommonReq req = service.GetReq(RecordCommonType.JXZX_XTCK_HJJC_05);
            // Marks the end of detection, pairing with the "1" record sent by the timer handler.
            req.useRecordList[0].actionType = "2";
            service.SubmitRecordCommon(RecordCommonType.JXZX_XTCK_HJJC_05, req);

            // A null or empty result array leaves DetectNumber, DetectInfo and the shared result
            // array untouched.
            if (ints != null && ints.Any())
            {
                // Stores the results in a static field on DetectInfoWindowViewModel, so that view
                // model reads what this detection run produced.
                DetectInfoWindowViewModel.arrResult = ints;                      //记录检测结果 （0 正常，1正常但是失败 2 不正常）
                // Items with code 1 are subtracted from the total. For example, [0,1,2,1] gives 4
                // - 2 = 2, and [1,1] gives 0, which sets DetectNumber to "0" and leaves DetectInfo
                // as it was.
                int iNum = ints.Count() - ints.Count(o => o.Equals(1));          //计算检测个数（正常 或者 不正常的检测 都可以忽略）
                DetectNumber = iNum.ToString();
                if (iNum > 0)
                {
                    // DetectInfo is set through the dispatcher because this callback does not run
                    // on the UI thread.
                    DispatcherUtils.Invoke(() =>
                    {
                        DetectInfo = String.Format(Language.LanguageFactory.LanguageKeys.PrepareCenter_DetectedItemsAffectingTeachingCenter, iNum);
                    });
                }
            }
            if (_detectService != null)
            {
                if (_detectService.CurDeviceInfo != null)
                {
                    // The device id is saved to the context before the software list is built, so
                    // the entry appended below carries this id; when CurDeviceInfo is null, the
                    // context keeps its earlier DeviceID.
                    PrepareCenterBootstrapper.PrepareContext.DeviceID = _detectService.CurDeviceInfo.deviceId;
                    //提交检测设备信息
                    SubmitDeviceInfoReq req1 = new SubmitDeviceInfoReq { deviceInfoList = new List<DeviceInfo> { _detectService.CurDeviceInfo } };
                    // Sent asynchronously; SubmitDeviceInfoCallback only logs failures.
                    BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SubmitDeviceInfoReq, SubmitDeviceInfoResp>().GetJsonData(req1, SubmitDeviceInfoCallback, true);
                }

                if (_detectService.DeviceAndSoftWareList != null && _detectService.DeviceAndSoftWareList.Any())
                {
                    SubmitDeviceAndSoftWareReq req1 = new SubmitDeviceAndSoftWareReq { deviceAndSoftWareList = _detectService.DeviceAndSoftWareList };
                    // Adds an entry for this application itself, using the bootstrapper's version
                    // string, to the detected device and software entries before upload.
                    req1.deviceAndSoftWareList.Add(new DeviceAndSoftWare
                    {
                        deviceId = PrepareCenterBootstrapper.PrepareContext.DeviceID,
                        softName = "Braterio Teaching Center",
                        softVersion = PrepareCenterBootstrapper.StrVersion
                    });
                    BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SubmitDeviceAndSoftWareReq, SubmitDeviceAndSoftWareResp>().GetJsonData(req1, SubmitDeviceAnSoftwareCallback, true);
                }
            }
            
        }

        /// <summary>
        /// 提交检测设备信息
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="submitDeviceInfoResp"></param>
        /// <param name="arg3"></param>
        private void SubmitDeviceInfoCallback(bool isSuccess, SubmitDeviceInfoResp submitDeviceInfoResp, Exception arg3)
        {
            if (!isSuccess)
            {
                // Writes the server's result message to the error log; success takes no action.
                Log.Write(Log.LogType.Error, "提交设备信息失败!" + submitDeviceInfoResp.serverResult.resultMessage);
            }
        }

        /// <summary>
        /// 提交设备软件信息
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="submitDeviceInfoResp"></param>
        /// <param name="arg3"></param>
        private void SubmitDeviceAnSoftwareCallback(bool isSuccess, SubmitDeviceAndSoftWareResp submitDeviceInfoResp, Exception arg3)
        {
            if (!isSuccess)
            {
                // Same failure handling as the device-info callback, for the software list upload.
                Log.Write(Log.LogType.Error, "提交软件信息失败!" + submitDeviceInfoResp.serverResult.resultMessage);
            }
        }

        /// <summary>
        /// 校验绑定权限
        /// </summary>
        private void CheckIsBind()
        {
            IsBindingReq req = new IsBindingReq
            {
                appid = Appid,
                userid = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount
            };
            IsBindingResp resp;
            // Waits for the server reply. Visibility changes only when the call returns true with
            // a reply whose isBinding is non-empty: "0" hides the unbind button and any other
            // value shows it; otherwise it stays as it was.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<IsBindingReq, IsBindingResp>().
                    GetJsonData(req, out resp, true) && resp != null && !string.IsNullOrEmpty(resp.isBinding))
            {
                UnBindingVisibility = resp.isBinding.Equals("0") ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// 取消绑定应用
        /// </summary>
        private void UnBinding()
        {
            // Without an app id there is nothing to unbind, so the command does nothing.
            if (String.IsNullOrEmpty(Appid))
                return;
            UnBindingReq req = new UnBindingReq
            {
                appid = Appid,
                userid = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount
            };
            UnbindingResp resp;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UnBindingReq, UnbindingResp>().
                    GetJsonData(req, out resp,true) && resp != null && !string.IsNullOrEmpty(resp.isSuccess))
            {
                // "1" means the unbind succeeded, so the button is hidden. Any other non-empty
                // value keeps it visible and selects the failure text, and the same string is
                // passed as both popup arguments.
                UnBindingVisibility = resp.isSuccess.Equals("1") ? Visibility.Collapsed : Visibility.Visible;
                String str = resp.isSuccess.Equals("1") ? LanguageFactory.GetStringByKey("PrepareCenter_UnBindSuccess")
                              : LanguageFactory.GetStringByKey("PrepareCenter_UnBindFail");
                MsgBoxService.ShowPopupMsg(str, str);
            }
        }

        #region 取消绑定命令

        private ICommand _unBindingCommand;

        public ICommand UnBindingCommand
        {
            // Created on first read and cached, wired to UnBinding.
            get { return _unBindingCommand ?? (_unBindingCommand = new RelayCommand(UnBinding)); }
        }

        #endregion

        #region 检测通知消息Tab

        /// <summary>
        /// 设置是否能看到通知信息
        /// </summary>
        public void SetNoticeVisible()
        {
            // Can only make the notice tab visible, never hide it. GetHasMessage waits for its
            // server reply and also updates MyNotifyNumber before this check.
            if (GetHasMessage())
            {
                TabData tabs = RibbonManager.GetTab(Tabs.S_Notice);
                DispatcherUtils.Invoke(() =>
                {
                    tabs.SetVisible(Visibility.Visible);
                });
            }
        }

        #endregion


        #region 刷新我的下载数量
        public void RefreshLocalDownloadNumber()
        {
            // Counts the downloading tasks on each call. For example, 0 gives an empty string, 5
            // gives "5" and 12 gives "9+".
            int num = LocalDownloadManager.GetInstance().GetDownloadingTask().Count;
            if (num==0)
            {
                MyDownloadNumber = string.Empty;
            }
            else
            {
                MyDownloadNumber = num > 9 ? "9+" : num.ToString();
            }
        }

        #endregion


        /// <summary>
        /// 发现是否有新消息
        /// </summary>
        /// <returns></returns>
        public bool GetHasMessage()
        {
            GetSystemPublishMessageReq req = new GetSystemPublishMessageReq();
            // Queries type "2" messages, newest first by createtime, asking for page 1 with two
            // items per page.
            req.type = "2";
            UserInfo u = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
            // The organization comes from the login service's current user, while the account
            // below is read from the bootstrapper context.
            req.orgId = u.orgId;
            OrderMethod o = new OrderMethod();
            o.field = "createtime";
            o.Method = EnumUtils.EnumToString(OrderMethod.MethodEnum.Desc);

            req.orderMethodList = new List<OrderMethod>();
            req.orderMethodList.Add(o);

            req.pagination = new Pagination { pageNo = "1", numPerPage = "2" };

            req.userAccount = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount;

            string error;
            GetSystemPublishMessageRsp resp;
            // Returns true only when the call succeeds and the reply has a non-empty message list;
            // every other outcome sets the count to "0" and returns false.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSystemPublishMessageReq, GetSystemPublishMessageRsp>().
                    GetJsonData(req, out resp,out error, true) && resp != null && resp.reciptMessageList!=null&&resp.reciptMessageList.Count>0)
            {
                MyNotifyNumber = resp.reciptMessageList.Count.ToString();
                return true;
            }
            MyNotifyNumber = "0";
            return false;
        }

        /// <summary>
        /// Reports a fixed Normal priority for logout ordering, and the setter discards any
        /// assigned value.
        /// </summary>
        public JobsPriority LoginOutPriority
        {
            get { return JobsPriority.Normal; }
            set { }
        }

        public bool PartLoginOut(IContext context, out string errorMessage)
        {
            // Saves download progress during logout, then always reports success with an empty
            // error message.
            LocalDownloadManager.GetInstance().SaveDownloadInfo();
            errorMessage = string.Empty;
            return true;
        }
    }
}
