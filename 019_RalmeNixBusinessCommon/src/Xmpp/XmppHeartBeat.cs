/*
 * Keeps the XMPP link alive with two System.Timers.Timer objects that share static flags. The
 * repeating heartbeat timer sends a message to the client itself, waits, and reconnects if
 * XMPPService no longer reports the link as running well. The single-shot network timer polls
 * every 8 seconds. When the network is lost it marks the client offline and drops the socket, and
 * once the network is back it retries login up to MaxTryCount times. XmppHeartStart must run
 * before either timer exists, XmppHeartStop tears both down, and SetOnLine or SetOffline reset the
 * retry count from outside.
 */
using agsXMPP;
            
namespace RalmeNix.BusinessCommon.Xmpp
{
    #region

    using System;
    using System.Net.NetworkInformation;
    using System.Threading;
    using System.Timers;
    using System.Windows;

    using RalmeNix.BusinessCommon.ConstValue;
    using RalmeNix.BusinessCommon.Language;
    using RalmeNix.BusinessCommon.MsgBoxService;
    using MelroRex.LaunchUtils;
    using BusinessLaunchCommon;

    using UIResources.Enums;


    using Timer = System.Timers.Timer;

    #endregion

    /// <summary>
    /// The xmpp heart beat.
    /// </summary>
    public class XmppHeartBeat
    {
        #region Static Fields

        /// <summary>
        /// The timer.
        /// </summary>
        private static Timer timer;
        /// <summary>
        /// The instance.
        /// </summary>
        public static XmppHeartBeat instance;

        /// <summary>
        /// The on or off.
        /// </summary>
        public static bool OnorOff = false;

        /// <summary>
        /// The _is finish class.
        /// </summary>
        private static bool _isFinishClass;

        /// <summary>
        /// The is try connecting.
        /// </summary>
        public static bool IsTryConnecting;

        /// <summary>
        /// The heart timer.
        /// </summary>
        private static Timer _internettimer;

        /// <summary>
        /// The is net out.
        /// </summary>
        private static bool IsNetOut;

        /// <summary>
        /// 尝试重连的最大尝试次数
        /// </summary>
        private const int MaxTryCount = 5;

        /// <summary>
        /// 尝试的次数
        /// </summary>
        private static int TryTimes;

        /// <summary>
        /// The SyncRoot.
        /// </summary>
        protected static Object SyncRoot = new object();

        /// <summary>
        /// The can try connecting.
        /// </summary>
        private static bool CanTryConnecting;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the heart elapse.
        /// </summary>
        private static long HEART_ELAPSE
        {
            get
            {
                // The setting is read on each access, so XmppHeartStart uses the value current
                // when it builds the timer. A null or blank value falls back to 60000 ms, while a
                // non-numeric one makes Convert.ToInt64 throw a FormatException out of
                // XmppHeartStart.
                string strHeartTime = SystemConstValue.XMPPHeartElapse;
                if (strHeartTime == null || strHeartTime.Trim() == "")
                {
                    return 60000;
                }
                return Convert.ToInt64(strHeartTime);
            }
        }

        /// <summary>
        /// Gets the heart test elapse.
        /// </summary>
        private static int HEART_TEST_ELAPSE
        {
            get
            {
                // Same rule as HEART_ELAPSE: a null or blank value gives 15000 ms. This is the
                // wait after the self-message before the link state is checked, and it is read
                // again on every heartbeat tick.
                string strHeartTestTime = SystemConstValue.XMPPHeartTestElapse;
                if (strHeartTestTime == null || strHeartTestTime.Trim() == "")
                {
                    return 15000;
                }
                return Convert.ToInt32(strHeartTestTime);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// 用来测试是否能成功发送消息并接收到自己的消息
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // While a class is being started the heartbeat does nothing, so a self-test cannot
            // force a reconnect in the middle of that process.
            if (SystemProcessControl.IsInStartTeachingProcess)
            {
                return;
            }

            if (OnorOff)
            {
                try
                {
                    // A failed send is only logged; the wait and the link check below still run.
                    XMPPService.Instance.SendMessageSelf();
                }
                catch (Exception ex1)
                {
                    Log.Write(Log.LogType.Error, ex1);
                }
                finally
                {
                    // The sleep sits in finally so the reply has time to arrive even when sending
                    // threw. With the defaults a tick blocks about 15 s of a 60 s interval, so
                    // ticks of this auto-resetting timer only overlap if the test wait grows past
                    // the interval.
                    Thread.Sleep(HEART_TEST_ELAPSE);
                }

                //如果可以发送消息，那么看是否已经还在运行。
                if (OnorOff && !XMPPService.Instance.isXmppRunInWell)
                {
                    // OnorOff is checked again because XmppHeartStop may have run during the
                    // sleep. Clearing IsLogin also makes the network poll treat the client as
                    // logged out.
                    Log.Write(Log.LogType.Error, "心跳测试:给自己发送一条消息后未正常接收到消息,再做重连操作", "", "XmppHeartBeat.timer_Elapsed");
                    XMPPService.Instance.IsLogin = false;
                    TryConnectXmpp();
                }
            }
        }

        /// <summary>
        /// The _internettimer_ elapsed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void _internettimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!OnorOff)
            {
                // While paused, the single-shot timer is still re-armed so polling goes on. The
                // null check under SyncRoot keeps this from reviving a timer that XmppHeartStop
                // has disposed and cleared.
                lock (SyncRoot)
                {
                    if (_internettimer != null)
                    {
                        _internettimer.Start();
                    }
                }
                
                return;
            }
            try
            {
                //网络没连接成功
                if (!NetworkInterface.GetIsNetworkAvailable())
                {

                    // IsNetOut makes the offline handling run once per outage. With the network
                    // down for 40 s, about five polls fire, but only the first shows offline and
                    // disconnects.
                    if (!IsNetOut)
                    {
                        IsNetOut = true;

                        DispatcherUtils.Invoke(() =>
                            {
                                BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().ShowOffline();
                            });

                        XMPPService.Instance.IsLogin = false;
                        // Arms the retry path so the poll starts logging in again once the network
                        // returns.
                        CanTryConnecting = true;
                        ((XmppConnection)XMPPService.Instance).SocketDisconnect();
                    }
                }
                //网络连接成功
                else
                {
                    if (!XMPPService.Instance.IsLogin)
                    {
                        IsNetOut = false;
                        Log.Write(Log.LogType.High, TryTimes.ToString(), CanTryConnecting.ToString(), "_internettimer_Elapsed");

                        // Example: with CanTryConnecting true and TryTimes 0, each poll that still
                        // finds the client logged out raises TryTimes (1, 2, … 5) and calls
                        // TryConnectXmpp. Calling SetOnLine stops this by clearing
                        // CanTryConnecting.
                        if (CanTryConnecting && TryTimes < MaxTryCount)
                        {
                            IsTryConnecting = true;
                            TryTimes = TryTimes + 1;
                            if (OnorOff)
                            {
                                TryConnectXmpp();
                            }
                        }

                        // On the same poll that made the fifth try, this branch resets the
                        // counters and clears CanTryConnecting. Retries then stop until SetOffline
                        // or a new network loss sets CanTryConnecting again.
                        if (TryTimes >= MaxTryCount)
                        {
                            DispatcherUtils.Invoke(() =>
                            {
                                IsTryConnecting = false;
                                CanTryConnecting = false;
                                TryTimes = 0;
                                BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().StopFlash();
                                BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().ShowOffline();
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged at Info level, and the finally block still re-arms the poll.
                Log.Write(Log.LogType.Info, ex.Message);
            }
            finally
            {
                // Re-arming only after the work is done keeps the next poll 8 s after this one
                // ends, even when a reconnect took long.
                lock(SyncRoot)
                {
                    if (_internettimer != null)
                    {
                        _internettimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// The try connect xmpp.
        /// </summary>
        private static void TryConnectXmpp()
        {
            // UI calls go through the dispatcher because both timers raise Elapsed on thread-pool
            // threads.
            DispatcherUtils.Invoke(() =>
                {
                    BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().ShowFlash();
                });

            ((XmppConnection)XMPPService.Instance).SocketDisconnect();
            // The socket has already been dropped at this point. When CheckIsOnline reports true,
            // the user is asked on the UI thread whether to force the login, and Login runs only
            // on Yes; otherwise Login runs at once.
            if (XMPPService.Instance.CheckIsOnline())
            {
                DispatcherUtils.Invoke(() =>
                    {
                        if (MsgBoxService.ShowMsg(
                            LanguageFactory.LanguageKeys.BusinessCommon_EnsureForceLogin,
                            MsgButton.Yes,
                            System.Windows.Application.Current.MainWindow,
                            GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt)
                            == MsgResult.Yes)
                        {
                            XMPPService.Instance.Login();                            
                        }
                    });
            }
            else
            {
                XMPPService.Instance.Login();
            }
        }

        /// <summary>
        /// The heart stop.
        /// </summary>
        public static void XmppHeartStop(bool isFinishClass = false)
        {
            Log.Write(Log.LogType.High, "结束心跳");
            // Clearing OnorOff first makes a heartbeat tick that is still sleeping skip its
            // reconnect check.
            OnorOff = false;
            _isFinishClass = isFinishClass;
            if (timer != null)
            {
                timer.Elapsed -= timer_Elapsed; //（计数器）计时到达
                timer.Enabled = false;
                timer.Close();
                timer.Dispose();
            }

            // The poll timer is nulled under SyncRoot, so a callback that is running now finds
            // null in its finally block and does not restart it.
            lock (SyncRoot)
            {
                if (_internettimer != null)
                {
                    _internettimer.Elapsed -= _internettimer_Elapsed; 
                    _internettimer.Enabled = false;
                    _internettimer.Close();
                    _internettimer.Dispose();
                    _internettimer = null;
                }
            }
        }

        /// <summary>
        /// The heart start.
        /// </summary>
        public static void XmppHeartStart()
        {
            Log.Write(Log.LogType.High, "开始心跳");
            // The old heartbeat timer is disposed first, so calling start twice does not leave two
            // heartbeats running.
            if(timer != null)
            {
                timer.Close();
                timer.Dispose();
            }

            timer = new Timer();
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed); //（计数器）计时到达
            timer.Interval = HEART_ELAPSE;
            timer.Start();

            timer.Enabled = true;

            lock (SyncRoot)
            {
                if (_internettimer != null)
                {
                    _internettimer.Close();
                    _internettimer.Stop();
                }

                _internettimer = new Timer();
                // With AutoReset off, only the handler re-arms the timer, so polls never run at
                // the same time.
                _internettimer.AutoReset = false;

                _internettimer.Elapsed += new ElapsedEventHandler(_internettimer_Elapsed); //（计数器）计时到达
                _internettimer.Interval = 8000;
                _internettimer.Start();

                // OnorOff is set inside the lock, after the new poll timer exists, so a poll never
                // sees the service on without a timer to re-arm.
                OnorOff = true;
                _internettimer.Enabled = true;
            }
        }

        /// <summary>
        /// The set on line.
        /// </summary>
        public static void SetOnLine()
        {
            // Clearing CanTryConnecting stops the network poll from calling TryConnectXmpp while
            // logged out. Setting TryTimes to 0 gives a full five tries the next time retries are
            // armed.
            CanTryConnecting = false;
            TryTimes = 0;
        }

        /// <summary>
        /// The set off line: the login is lost or never came, so the network poll may try to
        /// reconnect again, from the first of its tries.
        /// </summary>
        public static void SetOffline()
        {
            CanTryConnecting = true;
            TryTimes = 0;
        }
        #endregion
    }
}
