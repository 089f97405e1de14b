/*
 * Keeps one agsXMPP client connection for the application. XmppOnline blocks its caller until the
 * connection logs in, fails authentication or a 20-second timeout passes. Meanwhile Run resets
 * state, fetches the server's XMPP account info and opens the connection through Login and
 * XmppLogin. Connection results come back through the handlers attached by AddEventHandler and the
 * OnLogin handler, and each of them releases the same static AutoResetEvent that XmppOnline waits
 * on. After login the machine's MAC is saved and a heartbeat marks the user online; CheckIsOnline
 * and CheckTeaching use that MAC to detect a login from another machine and ask whether to force
 * it. Incoming messages are filtered against the class start time and forwarded through
 * OnReceiveMessage, except a self-addressed probe that checks delivery.
 */
using System;
using System.Threading;
using agsXMPP;
using agsXMPP.protocol.client;
using agsXMPP.sasl;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessCommon.TeachControlMessageServices;
using RalmeNix.BusinessCommon.Language;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.System.getXmppInfo;
using RalmeNix.JsonModel.System.xmpponline;
using RalmeNix.JsonModel.System.xmppsavemac;
using RalmeNix.JsonModel.System.xmppvalvira;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessFramework;
using RalmeNix.BusinessFramework.RemoteHelps;
using Log = MelroRex.LaunchUtils.Log;
using AddinService.Enum;

namespace RalmeNix.BusinessCommon.Xmpp
{
    /// <summary>
    /// 操作xmpp服务 
    /// </summary>
    public class XMPPService : XmppClientConnection
    {
        /// <summary>
        /// Used by XmppOnline, which replaces it on each call and waits on it, and by the timeout
        /// callback, the login and auth-error handlers and FinishClass; a Set from any of them
        /// releases the waiting caller.
        /// </summary>
        private static AutoResetEvent _xmpploginAutoResetEvent = new AutoResetEvent(false);

        public delegate void MessageHandler(string id, string msg);

        /// <summary>
        /// Raised with the message id and body for each message that passes the probe and timestamp
        /// checks and has a non-null id.
        /// </summary>
        public event MessageHandler OnReceiveMessage;

        /// <summary>
        /// Body of the probe that SendMessageSelf sends to the user's own account. OnMessage
        /// recognises it by exact match and treats it as proof that delivery works, instead of
        /// forwarding it.
        /// </summary>
        private const string checkXmppStr = @"@#$%testXmppIsRun";
        public bool isLogining;
        /// <summary>
        /// Cleared before the probe request and set again when that request succeeds, when the
        /// probe echo arrives or when login completes.
        /// </summary>
        public bool isXmppRunInWell;
        private static readonly object _lockObj = new object();
        private static XMPPService instance;

        private GetXmppInfoRsp xmppinfo;
        /// <summary>
        /// Run goes ahead only when this is zero or isKit is set. Run increments it, and
        /// ClearLoginInfo resets it to zero.
        /// </summary>
        private int LoginNum;
        public bool isKit;

        private XMPPService()
        {
        }

        public static XMPPService Instance
        {
            get
            {
                lock (_lockObj)
                {
                    // Created lazily on first access. The lock stops two threads from each
                    // building an instance, and the private constructor leaves this property as
                    // the only way to get one.
                    return instance ?? (instance = new XMPPService());
                }
            }
        }

        /// <summary>
        /// 是否订阅接收消息事件
        /// </summary>
        public bool IsSubscribeOnReceiveMessage { get { return OnReceiveMessage != null; } }

        public bool IsLogin { get; set; }

        /// <summary>
        /// XMPPINFO信息
        /// </summary>
        public void Login()
        {
            xmppinfo = BusinessFramework.BaseBusiness.XmppBiz.GetXmppInfoReq(false);
            // Server result code 152201 triggers exactly one repeat of the request; CheckIsOnline
            // uses the same pattern.
            if (xmppinfo != null && xmppinfo.serverResult.resultCode == 152201)
            {
                xmppinfo = BusinessFramework.BaseBusiness.XmppBiz.GetXmppInfoReq(false);
            }
            // Connects only when info arrived and is no longer code 152201. Example: with
            // XMPP_SUPPORT_WAN set to "1", run type ForeignTeach and a non-empty xmppIpWan, the
            // WAN address is used; if any of those fails, the LAN address is used.
            if (xmppinfo != null && xmppinfo.serverResult.resultCode != 152201)
            {
                bool isSupportWan = GetSupportWan();
                isLogining = true;
                //支持外网并且是外教模式
                if (isSupportWan)
                {
                    if (CurrentContext.Value.RunType == RunType.ForeignTeach && !string.IsNullOrEmpty(xmppinfo.xmppIpWan))
                    {
                        XmppLogin(RunType.ForeignTeach);
                    }
                    else
                    {
                        XmppLogin(RunType.Normal);
                    }
                }
                else
                {
                    XmppLogin(RunType.Normal);
                }
            }
            else if (xmppinfo != null && xmppinfo.serverResult != null && string.IsNullOrEmpty(xmppinfo.serverResult.resultMessage))
            {
                //xmpp信息异常
                Log.Write(Log.LogType.Error, "XMPPINFO:" + xmppinfo.serverResult.resultMessage + "--XmppUser:" + xmppinfo.xmppUser, "",
                    "XMPPService.Login");
                // XmppOnline hands this back to its caller as errorMessage once its wait ends.
                _error = xmppinfo.serverResult.resultMessage;
            }
        }



        /// <summary>
        /// 检查是否有强制登录
        /// </summary>
        /// <returns></returns>
        public bool CheckIsOnline()
        {
            xmppinfo = BusinessFramework.BaseBusiness.XmppBiz.GetXmppInfoReq(false);
            if (xmppinfo != null && xmppinfo.serverResult.resultCode == 152201)
            {
                xmppinfo = BusinessFramework.BaseBusiness.XmppBiz.GetXmppInfoReq(false);
            }
            // True means the account is online from another machine. A userMap entry of 1 counts
            // as online, but a recorded MAC equal to this machine's MAC turns the answer back to
            // false, so this machine's own session is not seen as a competing login. A missing
            // user, a failed request or a missing userMap all give false.
            if (xmppinfo != null && xmppinfo.xmppUser != null)
            {
                string userId = xmppinfo.xmppUser;
                var jsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<XmppOnlineReq, XmppOnlineResp>();
                XmppOnlineReq req = new XmppOnlineReq()
                {
                    userIdList = new System.Collections.Generic.List<string> { userId }
                };

                XmppOnlineResp rsp;
                string message;
                bool result = jsonDataService.GetJsonData(req, out rsp, out message, true);
                if (result && rsp != null && rsp.userMap != null)
                {
                    if (rsp.userMap.ContainsKey(userId) && rsp.userMap[userId] == 1)
                    {
                        if (rsp.macMap != null && rsp.macMap.ContainsKey(userId))
                        {
                            if (rsp.macMap[userId] == ServerUriService.MAC)
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 自发自收
        /// </summary>
        public void SendMessageSelf()
        {
            // The probe goes out through the HTTP JSON service, not this connection, so an echo
            // arriving in OnMessage shows the server can push messages to this client. xmppinfo
            // must already have been loaded by Login, CheckIsOnline or GetXMPPINFO.
            if (xmppinfo.xmppUser != null)
            {
                var api = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<XmppValviraReq, XmppValviraResp>();
                string message;
                XmppValviraReq req = new XmppValviraReq()
                {
                    fromUser = xmppinfo.xmppUser,
                    toUser = new System.Collections.Generic.List<string> { xmppinfo.xmppUser },
                    message = checkXmppStr
                };
                // Reset first so that a failed request leaves the flag false; a later echo in
                // OnMessage can still set it.
                isXmppRunInWell = false;
                XmppValviraResp rsp;
                bool result = api.GetJsonData(req, out rsp, out message, true);
                if (result)
                {
                    isXmppRunInWell = true;
                    Log.Write(Log.LogType.Debug, message, "", "");
                }

            }
        }

        /// <summary>
        /// 检测xmpp连接过程中，是否出现强制登录的情况（弹出提示框，返回false）
        /// </summary>
        /// <param name="isUserCancel"></param>
        /// <returns></returns>
        public bool CheckTeaching(out bool isUserCancel)
        {
            // The dialog lambda captures iscancel and result and runs through DispatcherUtils.
            // Choosing No returns false with isUserCancel true; choosing Yes leaves result true,
            // which lets the forced login go ahead. Any exception returns false with isUserCancel
            // as it stood.
            bool iscancel = false;
            try
            {
                bool result = true;
                if (CheckIsOnline())
                {
                    //判断强制登录
                    DispatcherUtils.Invoke(
                        () =>
                            {
                                if (MsgBoxService.MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.BusinessCommon_EnsureForceLogin, MsgButton.YesNo,
                                                                     System.Windows.Application.Current.MainWindow,
                                                                     GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == UIResources.Enums.MsgResult.No)
                                {
                                    iscancel = true;
                                    result = false;
                                }
                            });

                }
                isUserCancel = iscancel;
                return result;
            }
            catch (Exception ex)
            {
                isUserCancel = iscancel;
                Log.Write(Log.LogType.Error, ex, "", "");
                return false;
            }
        }

        private string _error;
        /// <summary>
        /// xmpp上线
        /// </summary>
        /// <param name="errorMessage"></param>
        public bool XmppOnline(out string errorMessage)
        {
            // A fresh event on each call, so a signal left over from an earlier attempt cannot
            // release this wait at once.
            _xmpploginAutoResetEvent = new AutoResetEvent(false);

            Log.Write(Log.LogType.Info, DateTime.Now.ToLongTimeString(), "XMPP开始上线", "");
            bool isSupportWan = GetSupportWan();
            // Foreign-teach mode has no LAN fallback. Without WAN support it fails at once with
            // the link-failed message and never starts a connection.
            if (CurrentContext.Value.RunType == RunType.ForeignTeach && !isSupportWan)
            {
                errorMessage = GlobalLanguage.LanguageFactory.GetStringByKey("BusinessCommon_LinkXmppFailed");
                Log.Write(Log.LogType.Debug, errorMessage, "", "");
                return false;
            }
            // Waits up to 20000 ms for the login outcome. The registered wait and WaitOne share
            // one auto-reset event, so a Set may release either of them; when the registered wait
            // takes it, the callback sets the event again so that WaitOne still returns.
            // executeOnlyOnce is true, so the callback runs once.
            ThreadPool.RegisterWaitForSingleObject(_xmpploginAutoResetEvent, (state, timedOut) =>
            {
                if (timedOut)
                {
                    // A timeout after a successful login needs no signal: the registered wait did
                    // not take the login's Set, so WaitOne already consumed it.
                    if (IsLogin)
                    {
                        return;
                    }
                    // Outside a class the timeout skips the offline heartbeat but still sets the
                    // event, so WaitOne is released.
                    isLogining = false;
                    // In class, a timed-out login still starts the heartbeat, reports offline and
                    // clears _error, so XmppOnline returns false with an empty message.
                    if (BusinessFactory.GetInstance().GetTeachLoginService().IS_InClass)
                    {
                        _error = string.Empty;
                        XmppHeartBeat.XmppHeartStart();
                        XmppHeartBeat.SetOffline();
                    }
                }
                var are = state as AutoResetEvent;
                if (are != null)
                {
                    are.Set();
                }
            }
                , _xmpploginAutoResetEvent, 20000, true);

            // Removing before adding keeps a single subscription however many times XmppOnline
            // runs.
            OnLogin -= Instance_OnLogin;
            OnLogin += Instance_OnLogin;
            Run();
            // Open in XmppLogin only starts the connection, so the outcome is awaited here.
            // Instance_OnLogin, the auth-error handler, the timeout callback or FinishClass ends
            // the wait.
            _xmpploginAutoResetEvent.WaitOne();

            Log.Write(Log.LogType.Info, "正在开启xmpp", "", "");
            errorMessage = _error;
            // Within this class only Instance_OnLogin sets IsLogin true, so a timeout or an auth
            // error returns false together with _error.
            return IsLogin;
        }

        /// <summary>
        /// 执行
        /// </summary>
        private void Run()
        {
            if (LoginNum == 0 || isKit)
            {
                LoginNum++;
                isKit = false;
                // Tears down any previous session before handlers are attached again and account
                // info is reloaded; ClearLoginInfo inside DisConnect also resets LoginNum.
                DisConnect();

                AddEventHandler();
                // Request errors are swallowed here, and Login fetches the info again before
                // connecting anyway.
                GetXMPPINFO();

                DispatcherUtils.Invoke(()=>
                {
                    //增加闪烁功能
                    BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().ShowFlash();
                });
               
                Login();
            }
        }

        /// <summary>
        /// 结束登录
        /// </summary>
        /// <param name="isFinishClass">是是下课后的结束登录</param>
        public void DisConnect(bool isFinishClass = false)
        {
            // Stops the heartbeat, passing isFinishClass on, and detaches the AddEventHandler
            // handlers. OnLogin stays attached. The connection is then closed with its credentials
            // blanked.
            XmppHeartBeat.XmppHeartStop(isFinishClass);
            RemoveEventHandler();
            ClearLoginInfo();
        }

        private void AddEventHandler()
        {
            OnSaslStart += xmppConnect_OnSaslStart;
            OnAuthError += XMPPService_OnAuthError;
            OnError += XMPPService_OnError;
            OnMessage += XMPPService_OnMessage;
            OnIq += XMPPService_OnIq;
        }
        private void RemoveEventHandler()
        {
            OnSaslStart -= xmppConnect_OnSaslStart;
            OnAuthError -= XMPPService_OnAuthError;
            OnError -= XMPPService_OnError;
            OnMessage -= XMPPService_OnMessage;
            OnIq -= XMPPService_OnIq;
        }
        private void ClearLoginInfo()
        {
            isLogining = true;
            // Credentials, address and port are blanked, so XmppLogin must set all of them again
            // before the next Open.
            Username = "";
            Server = "";
            Password = "";
            AutoResolveConnectServer = false;
            AutoRoster = false;
            Port = 0;
            LoginNum = 0;
            Close();
        }

        private void GetXMPPINFO()
        {
            try
            {
                xmppinfo = BusinessFramework.BaseBusiness.XmppBiz.GetXmppInfoReq(false);
            }
            catch (Exception)
            {
                Log.Write(Log.LogType.Error, "XMPPINFO:GetXMPPINFO error", "", "GetXMPPINFO");
            }
        }

        private void SaveMac()
        {
            // Records this machine's MAC against the XMPP user, which CheckIsOnline later compares
            // against. A failure is only logged, and login still completes.
            var jsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<XmppSaveMacReq, XmppSaveMacResp>();
            XmppSaveMacReq req = new XmppSaveMacReq
            {
                userId = xmppinfo.xmppUser,
                mac = ServerUriService.MAC
            };

            XmppSaveMacResp rsp;
            string message;
            bool result = jsonDataService.GetJsonData(req, out rsp, out message, true);
            if (!result)
            {
                Log.Write(Log.LogType.Debug, message, "", "");
            }
        }

        private bool GetSupportWan()
        {

            string iswanXmpp = string.Empty;
            try
            {
                iswanXmpp = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.XMPP_SUPPORT_WAN, false);
            }
            catch (Exception)
            {

            }
            // Only the exact value "1" enables WAN; a missing key, any other value or an exception
            // while reading the config gives false.
            return !string.IsNullOrEmpty(iswanXmpp) && iswanXmpp == "1";
        }

        private void XmppLogin(RunType loginType)
        {
            string xmppIp, connectServer;
            int port;
            // The LAN and WAN paths differ only in which xmppinfo fields supply the IP, the host
            // name and the port.
            if (loginType == RunType.Normal)
            {
                xmppIp = xmppinfo.xmppIp;
                connectServer = xmppinfo.xmppUrl;
                // Falls back to 5222 when the port is null or empty. A non-numeric string
                // makes int.Parse throw before the log line below runs.
                port = !string.IsNullOrEmpty(xmppinfo.xmppPort) ? int.Parse(xmppinfo.xmppPort) : 5222;
                if (string.IsNullOrEmpty(xmppinfo.xmppPort))
                {
                    Log.Write(Log.LogType.Debug, xmppinfo.xmppUrl, "内网下xmpp端口为空,检查该学校即时通讯地址设置", "");
                }
            }
            else
            {
                xmppIp = xmppinfo.xmppIpWan;
                connectServer = xmppinfo.xmppUrlWan;
                port = !string.IsNullOrEmpty(xmppinfo.xmppPortWan) ? int.Parse(xmppinfo.xmppPortWan) : 5222;
                if (string.IsNullOrEmpty(xmppinfo.xmppPortWan))
                {
                    Log.Write(Log.LogType.Debug, xmppinfo.xmppUrlWan, "外网下xmpp端口为空", "");
                }
            }

            // Only User and Server of this Jid are read below. The login uses the user id and the
            // IP, the fixed domain "aischool", and the user id again as resource.
            Jid xmppJid = new Jid(xmppinfo.xmppUser)
                              {
                                  Server = xmppIp,
                                  User = xmppinfo.xmppUser,
                                  Resource = connectServer
                              };


            Username = xmppJid.User;
            ConnectServer = xmppJid.Server;
            Password = xmppinfo.xmppPassword;
            Server = "aischool";
            Resource = xmppinfo.xmppUser;
            Port = port;

            // ConnectServer is used as given rather than resolved by DNS, and the stream starts
            // unencrypted and is upgraded through STARTTLS.
            AutoResolveConnectServer = false;
            AutoRoster = true;
            AutoAgents = false;
            UseSSL = false;
            UseStartTLS = true;
            // Returns before login finishes; the outcome arrives through OnLogin, OnAuthError or
            // the timeout in XmppOnline.
            Open();
        }

        private void xmppConnect_OnSaslStart(object sender, SaslEventArgs args)
        {
            // Turning off automatic choice forces SASL PLAIN, whatever other mechanisms the server
            // offers.
            args.Auto = false;
            args.Mechanism = agsXMPP.protocol.sasl.Mechanism.GetMechanismName(agsXMPP.protocol.sasl.MechanismType.PLAIN);
        }

        private void XMPPService_OnAuthError(object sender, agsXMPP.Xml.Dom.Element e)
        {
            Log.Write(Log.LogType.Debug, e.ToString(), Language.LanguageFactory.LanguageKeys.BusinessCommon_LoggingFailed, "");
            // Releases XmppOnline with IsLogin false and the link-failed text as its error
            // message.
            _error = GlobalLanguage.LanguageFactory.GetStringByKey("BusinessCommon_LinkXmppFailed");
            IsLogin = false;
            isLogining = false;
            _xmpploginAutoResetEvent.Set();
        }

        private void XMPPService_OnError(object sender, Exception ex)
        {
            // Connection errors are only logged and do not release XmppOnline, which then ends on
            // the timeout.
            Log.Write(Log.LogType.Debug, ex, "", "");
        }

        private void XMPPService_OnMessage(object sender, Message msg)
        {
            if (msg.Body == checkXmppStr)
            {
                isXmppRunInWell = true;
                // The probe is acknowledged with a receipt for its id and never reaches
                // OnReceiveMessage.
                new TeachControlMessageService().ReceiptMessage(msg.Id);//自发自收
                return;
            }

            //如果老师是从消息列表打开的教学端 或者恢复上课 则当前登录时间就是消息列表页面的上课时间，若是在新消息界面中切换 则以切换前的时间为当前上课时间
            DateTime teachTime = BusinessFactory.GetInstance().GetTeachLoginService().StartClassTime;
            string msgTime;

            msg.GetCurrentTime(out msgTime);
            long messageTime;
            // Appending four zeros multiplies the value by 10,000, the number of TimeSpan ticks in
            // a millisecond. Example: "1500" becomes 15000000 ticks, 1.5 seconds after the epoch.
            // A message with no time, or one that does not parse, skips the filter and is
            // delivered.
            if (!string.IsNullOrEmpty(msgTime) && long.TryParse(msgTime + "0000", out messageTime))
            {
                DateTime msgTimes = GetTime(messageTime);
                // Messages stamped before the class start time are logged and dropped.
                if (msgTimes < teachTime)
                {
                    string errortxt = "msgTime:" + msgTimes.ToLongDateString() + "   teachTime:" + teachTime.ToLongDateString();
                    Log.Write(Log.LogType.Debug, errortxt, "xmpp消息过滤", "");
                    Log.Write(Log.LogType.Debug, msg.Body, "xmpp消息过滤", "");
                    return;
                }
            }

            if (OnReceiveMessage != null)
            {
                try
                {
                    // Messages without an id are not forwarded. A subscriber's exception is logged
                    // so it does not propagate out of this event handler.
                    if (msg.Id != null)
                    {
                        OnReceiveMessage(msg.Id, msg.Body);
                    }
                }
                catch (Exception er)
                {
                    Log.Write(Log.LogType.Debug, er, "", "");
                }
            }
        }

        /// <summary>
        /// 将消息时间转换成
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        private DateTime GetTime(long timeStamp)
        {
            // The epoch 1970-01-01 is treated as UTC and shifted to local time, and the tick count
            // is added to it. If the sum falls outside DateTime's range, the error is logged and
            // the bare epoch is returned, which lies before any class start after 1970.
            DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            try
            {
                TimeSpan span = new TimeSpan(timeStamp);
                return start.Add(span);
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, e.Message, "消息时间出错", "");
            }
            return start;
        }

        private void XMPPService_OnIq(object sender, IQ iq)
        {
        }

        private void Instance_OnLogin(object sender)
        {

            // Runs after authentication succeeds. The Set comes last, so the caller of XmppOnline
            // sees IsLogin true, the MAC saved and the heartbeat online when its wait ends.
            isXmppRunInWell = true;
            Log.Write(Log.LogType.Debug, DateTime.Now.ToLongTimeString()
                , "XMPP上线", "");
            SaveMac();
            IsLogin = true;
            Log.Write(Log.LogType.Info, IsLogin.ToString(), "", "");
            isLogining = false;
            XmppHeartBeat.XmppHeartStart();
            XmppHeartBeat.SetOnLine();
            _xmpploginAutoResetEvent.Set();
        }

        /// <summary>
        /// 下课后，断开xmpp登录
        /// </summary>
        /// <param name="context"></param>
        public void FinishClass(AddinService.Interface.Context.IContext context)
        {
            // In record mode a pending XmppOnline wait is released before disconnecting, so a
            // caller blocked on login does not wait for the timeout.
            if (context.TeachModel == TeachModel.Record)
            {
                _xmpploginAutoResetEvent.Set();
            }
            DisConnect(true);
        }
    }
}
