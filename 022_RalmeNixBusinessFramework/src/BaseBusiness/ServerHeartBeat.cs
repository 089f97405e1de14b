/*
 * Keeps a clock synchronised with the server and watches network status. StartBeat fetches the
 * server time once, then starts a 1-second timer that adds one second to the stored time on each
 * tick. Every 32nd tick it launches a BackgroundWorker running HeartBeat instead. HeartBeat tries
 * the server link up to two times, resets the clock from the reply, stores the new run type and
 * broadcasts a message when the app goes from offline to online or back. GetNow reads the clock
 * under the same lock the tick and heartbeat use to write it.
 */
using AddinService;
using AddinService.Enum;
using RalmeNix.Core;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.Other.GetCurrentTime;
using MelroRex.LaunchUtils;
using System;
using System.ComponentModel;
using System.Timers;
using RalmeNix.BusinessFramework.Services;
using AddinService.Message;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    /// <summary>
    /// 服务器心跳
    /// </summary>
    internal class ServerHeartBeat
    {
        /// <summary>
        /// Held as a boxed DateTime so null can mean "not fetched yet", which GetNow checks for.
        /// </summary>
        static object _now;//当前时间
        /// <summary>
        /// Counts timer ticks since the last heartbeat and goes back to 0 when a heartbeat is
        /// launched.
        /// </summary>
        static int _synTimeFlag;
        /// <summary>
        /// Measured in ticks of the 1000 ms timer, so a heartbeat runs about every 32 seconds.
        /// </summary>
        private const int HeartBeatInterval = 32;    //心跳间隔  32
        private readonly static object LockObj = new object(); //对象锁
        private static Timer _timer = null;
        static BackgroundWorker _bkHeartBea = null;
        private static volatile bool _isClassing = false;

        #region 暴露方法
        internal static void StartBeat()
        {
            // Blocks on a server call before the timer starts, so the first tick already has a
            // DateTime to add to.
            _now = GetCurrentTime();
            _synTimeFlag = 0;
            Log.Write(Log.LogType.网络, "启动网络检查心跳包");
            // A restart disposes the old timer first, so only one timer keeps ticking.
            if (_timer != null)
            {
                _timer.Close();
                _timer.Dispose();
            }
            _timer = new Timer();
            _timer.Interval = 1000;
            _timer.Elapsed += _timer_Elapsed;
            _timer.Start();
            _timer.Enabled = true;
        }
        internal static void StopBeat()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Close();
                _timer.Dispose();
            }
        }

        internal static void StartClass()
        {
            _isClassing = true;
        }
        internal static void FinishClass()
        {
            _isClassing = false;
        }

        private static void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _synTimeFlag += 1;
            // Example: ticks 1 to 31 each add a second. Tick 32 resets the counter and starts a
            // heartbeat without adding one, so the clock gains 31 seconds unless the heartbeat
            // sets the server time.
            if (_synTimeFlag >= ServerHeartBeat.HeartBeatInterval)
            {
                _synTimeFlag = 0;
                try
                {
                    if (_bkHeartBea != null)
                    {
                        // CancelAsync only asks the worker to stop. The handler is detached and a
                        // new worker starts whether or not the old run has finished.
                        if (_bkHeartBea.IsBusy)
                        {
                            Log.Write(Log.LogType.Normal, "上次心跳未结束");
                            _bkHeartBea.CancelAsync();
                        }
                        _bkHeartBea.DoWork -= _bkHeartBea_DoWork;
                        _bkHeartBea.Dispose();
                        _bkHeartBea = null;
                    }
                    _bkHeartBea = new BackgroundWorker();
                    _bkHeartBea.DoWork += _bkHeartBea_DoWork;
                    _bkHeartBea.WorkerSupportsCancellation = true;
                    _bkHeartBea.RunWorkerAsync();

                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.加载, ex);
                }
            }
            else
            {
                lock (ServerHeartBeat.LockObj)
                {
                    // The cast needs _now to be non-null, which StartBeat or GetNow ensures before
                    // any tick.
                    ServerHeartBeat._now = ((DateTime)_now).AddSeconds(1);
                }
            }

        }

        private static void _bkHeartBea_DoWork(object sender, DoWorkEventArgs e)
        {
            HeartBeat();
        }

        /// <summary>
        /// 查看状态
        /// 1、更新run_type
        /// 2、触发通知
        /// </summary>
        private static void HeartBeat()
        {
            // The run type from before this beat is read first so a transition can be detected
            // after the link attempts.
            RunType old = CurrentContext.Value.RunType;
            RunType newRunType = RunType.Offline;
            // i is raised before the check, so there are at most two TryLinkServer attempts: i=1
            // tries, i=2 tries, i=3 breaks.
            int i = 0;
            while (newRunType == RunType.Offline)
            {
                i++;
                if (i >= 3)
                {
                    break;
                }

                string stime = ServerLinkHelper.TryLinkServer(out newRunType);

                // An empty or unparseable time string leaves the clock unchanged.
                if (!string.IsNullOrEmpty(stime))
                {
                    lock (ServerHeartBeat.LockObj)
                    {
                        DateTime serverTime;
                        if (DateTime.TryParse(stime, out serverTime))
                            ServerHeartBeat._now = serverTime;
                    }
                }
                Log.Write(Log.LogType.Normal, newRunType.ToString(), "网络状态心跳");
            }
            // The run type is written on every beat, even when it has not changed.
            ContextManager.Instance.UpdateRunType(newRunType);
            // Only a change between offline and not offline is broadcast. A switch between two
            // online run types sends no message.
            if (old == RunType.Offline)
            {
                if (newRunType != RunType.Offline)
                {
                    Log.Write(Log.LogType.Normal, newRunType.ToString(), "网络状态切换");
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_RUNTYPE_CHANGING, newRunType);
                }
            }
            else
            {
                if (newRunType == RunType.Offline)
                {
                    Log.Write(Log.LogType.Normal, newRunType.ToString(), "网络状态切换");
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_RUNTYPE_CHANGING, newRunType);
                }
            }
        }

        /// <summary>
        /// Falls back to local DateTime.Now when the call fails, the response is null or
        /// currentTime cannot be parsed.
        /// </summary>
        private static DateTime GetCurrentTime()
        {
            string err;
            DateTime time = DateTime.Now;
            GetCurrentTimeReq req = new GetCurrentTimeReq { };
            GetCurrentTimeResp resp;
            bool ret = new BusinessService<GetCurrentTimeReq, GetCurrentTimeResp>().GetJsonData(req, out resp, out err, true);
            if (ret)
            {
                if (resp != null)
                {
                    DateTime parsed;
                    if (DateTime.TryParse(resp.currentTime, out parsed))
                        time = parsed;
                }
            }
            return time;
        }
        /// <summary>
        /// 获取同步时间
        /// </summary>
        /// <returns></returns>
        internal static DateTime GetNow()
        {
            // When _now is still null, the network fetch runs while the lock is held, so ticks and
            // heartbeats wait until it returns.
            lock (ServerHeartBeat.LockObj)
            {
                if (ServerHeartBeat._now == null)
                {
                    _now = GetCurrentTime();
                }

                return (DateTime)ServerHeartBeat._now;
            }
        }
        #endregion
    }
}
