/*
 * Tracks whether the licence has expired and, while it has, raises a warning message every 90
 * seconds. InitService sets the expired flag and starts a one-second timer. Each tick increments a
 * counter, and every 90th tick sends either the player or the other warning message, depending on
 * the current context's environment. GetLicencseStatu reports the opposite of the expired flag.
 */
using System;
using System.Timers;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessCommon;
using AddinService.Message;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Utils;

namespace RalmeNix.BusinessCommon.CommonService
{
    /// <summary>
    /// 授权业务服务
    /// </summary>
    internal class LicencseService : ILicencseService
    {
        #region 单例
        /// <summary>
        /// 预设构造方法
        /// </summary>
        private LicencseService()
        {
        }
        /// <summary>
        /// 单例引用
        /// </summary>
        private static LicencseService _instance = null;
        /// <summary>
        /// The instance is created on the first call; later calls return the same instance.
        /// </summary>
        public static LicencseService GetInstance()
        {
            return _instance ?? (_instance = new LicencseService());
        }
        #endregion

        #region 字段
        /// <summary>
        /// 授权是否过期
        /// </summary>
        private bool _isLicencseOverdue = false;
        /// <summary>
        /// 提示间隔（秒）
        /// </summary>
        private const int HeartbeatInterval = 90;
        /// <summary>
        /// 计时器计时
        /// </summary>
        private int _heartbeatFlag = 0;
        /// <summary>
        /// 提示框90秒后重复出现
        /// </summary>
        private Timer _timer;
        #endregion

        #region 私有方法
        /// <summary>
        /// 获取授权状态
        /// </summary>
        /// <returns></returns>
        private bool GetIsLicencseOverdue()
        {
            return false;
        }
        /// <summary>
        /// 启动提升
        /// </summary>
        private void StartTimer()
        {
            // The counter restarts, and any earlier timer is closed and disposed before being
            // replaced, so only the new one raises ticks.
            _heartbeatFlag = 0;

            if (_timer != null)
            {
                _timer.Close();
                _timer.Dispose();
            }

             _timer = new Timer();
            
             // 1000 ms per tick times HeartbeatInterval (90) ticks gives one warning every 90
             // seconds.
             _timer.Interval = 1000d;
             _timer.Elapsed += _timer_Elapsed;
            _timer.Start();
            _timer.Enabled = true;
        
        }
       /// <summary>
        /// 停止计时器
       /// </summary>
        private void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Close();
                _timer.Dispose();
            }
        }

        /// <summary>
        /// A System.Timers.Timer without a synchronizing object raises this on a thread-pool
        /// thread, so the messages are sent from that thread.
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // 90s 提示一次
            _heartbeatFlag++;

            // At tick 90 the check passes, the counter goes back to 0 and one warning is sent;
            // ticks 1 to 89 return here.
            if (_heartbeatFlag < HeartbeatInterval) return;

            _heartbeatFlag = 0;

            
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // The Player environment gets the player warning message; every other environment gets
            // the other one.
            if (BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.Environment == ResourceEnvironment.Player)
            {
                messanger.NotifyColleagues(SystemMsg.MSG_SHOWLIENCSEWARNP);
            }
            else
            {
                messanger.NotifyColleagues(SystemMsg.MSG_SHOWLIENCSEWARNT);
            }

        }
        #endregion

        #region 接口方法
        /// <summary>
        /// 授权码过期
        /// </summary>
        /// <param name="IsLicenseExpired"></param>
        internal void InitService(bool IsLicenseExpired)
        {
            // Passing false only records the flag; it starts no timer and leaves any running one
            // as it is.
            _isLicencseOverdue = IsLicenseExpired;
            if (_isLicencseOverdue)
            {
                StartTimer();
            }
        }

        public bool GetLicencseStatu()
        {
            // True means the licence is not overdue.
            return _isLicencseOverdue ? false : true;
        }
        #endregion
    }
}
