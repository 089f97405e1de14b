/*
 * Polls physical memory load with a System.Timers.Timer every 30 seconds and, when the load goes
 * above 85 percent, launches the external RalmeNixMemoryClearer.exe from the application's base
 * directory. The _ticks counter throttles this: a check happens only once six timer ticks have
 * passed since the last clear. Because the counter starts at 5, the very first tick already
 * checks. StartDetect creates and starts the timer, and StopDetect stops it and drops the
 * reference.
 */
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using System;
using System.Diagnostics;
using System.IO;
using System.Timers;

namespace RalmeNix.BusinessFramework.Services
{
    class MemoryDetectService : IMemoryClearService
    {
        private Timer _detectTimer;
        private IMessangerService _iMsgr;
        private const int TimerInterval = 30*1000;//检测时间，暂定30s
        private const int UsedMemoryUpperLimit = 85;//内存使用上限，超过会清理
        private readonly string _clearerPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RalmeNixMemoryClearer.exe");//清理程序路径

        /// <summary>
        /// Each elapse adds one to _ticks. Starting from 5, the first elapse reaches 6 and checks
        /// the load. After a clear the counter resets to 0, so the next check comes six elapses
        /// (180 s) later. While the load stays at or below the limit the counter is not reset, so
        /// every elapse checks.
        /// </summary>
        private void Detect(object sender, ElapsedEventArgs e)
        {
            _ticks++;
            if (_ticks < 6)
            {
                return;
            }

            int memUsed;
            // The limit is exclusive: a load of 86 triggers a clear, 85 does not.
            if (MemoryDetect(out memUsed) && memUsed > UsedMemoryUpperLimit)
            {
                _ticks = 0;
                ClearMemory();
            }
        }


        /// <summary>
        /// 物理内存检测返回当前使用率
        /// </summary>
        /// <returns></returns>
        private bool MemoryDetect(out int usedMemPercent)
        {
            usedMemPercent = 0;
            var memStatus = new Kernel32ImportUtils.MEMORYSTATUSEX();
            if (Kernel32ImportUtils.GlobalMemoryStatusEx(memStatus))
            {
                usedMemPercent = (int)memStatus.dwMemoryLoad;
            }
            // Success is judged by whether the total physical memory field was filled in, not by
            // the API call's return value.
            return memStatus.ullTotalPhys != 0;
        }


        private int _ticks = 5;

        /// <summary>
        /// 启动物理内存检测
        /// </summary>
        public void StartDetect()
        {
            _iMsgr = CoreFactory.GetInstance().GetMessangerService();
            _detectTimer = new Timer
            {
                Interval = TimerInterval,
                AutoReset = true,
                Enabled = true
            };
            _detectTimer.Elapsed += Detect;
            _detectTimer.Start();
        }

        /// <summary>
        /// 停止物理内存检测
        /// </summary>
        public void StopDetect()
        {
            if (_detectTimer != null)
            {
                _detectTimer.Stop();
                _detectTimer = null;
            }
        }

        /// <summary>
        /// 清理内存
        /// </summary>
        public void ClearMemory()
        {
            if (File.Exists(_clearerPath))
            {
                // The clearer is given "Clear" and the current process name as arguments and runs
                // with a hidden window; the launch is logged only when the executable exists.
                Process.Start(new ProcessStartInfo(_clearerPath, "Clear " + Process.GetCurrentProcess().ProcessName)
                {
                    UseShellExecute = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                });
                Log.Write(Log.LogType.FileLog, "Memory clearer Launched!", "", "ClearMemory");
            }
            else
            {
                Log.Write(Log.LogType.Info, "File Path: " + _clearerPath, "Clearer file not find!", "ClearMemory");
            }

        }
    }
}
