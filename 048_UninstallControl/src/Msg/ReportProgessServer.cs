/*
 * Static relay that passes progress reports from any caller to whichever BackgroundWorker is
 * currently registered.
 */
using System.ComponentModel;
using System.Threading;
using System.Windows;
using MelroRex.LaunchUtils;

namespace Uninstall.Control.Msg
{
    class ReportProgessServer
    {
        //用于报告进度的类
        public static BackgroundWorker _worker;

        //报告进度的方法
        public static void ReportProgess(double progress, string showOperation)
        {
            //报告进度
            if (_worker != null)
            {
                // Progress is cut to an int here, so 42.7 is reported as 42.
                _worker.ReportProgress((int) progress, showOperation);
            }
            Thread.Sleep(10);
        }
    }
}
