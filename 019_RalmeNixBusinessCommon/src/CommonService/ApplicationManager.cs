/*
 * Restarts the running program by launching a second copy of its own executable, with the single
 * argument Restart, and then ending the current process.
 */
using System;
using System.Diagnostics;
using Process = System.Diagnostics.Process;

namespace RalmeNix.BusinessCommon.CommonService
{
    public class ApplicationManager
    {
        /// <summary>
        /// 重启程序
        /// </summary>
        public static void ReStart()
        {
            string application = Process.GetCurrentProcess().MainModule.FileName;
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.WorkingDirectory = Environment.CurrentDirectory;
            processStartInfo.FileName = application;
            processStartInfo.UseShellExecute = true;
            processStartInfo.Arguments = "Restart";//参数
            Process p = new Process();
            p.StartInfo = processStartInfo;
            p.Start();
            // Kill is called right after Start without waiting, so this process ends abruptly and
            // none of its own cleanup runs.
            Process.GetCurrentProcess().Kill();
        }
    }
}
