/*
 * Launches the external updater in the background and reports through a callback whether it could
 * be started. Start builds a delegate that looks for update\AutoUpdateNew.exe in the parent of the
 * application's base folder, adds language and server arguments, and starts the process. The
 * delegate runs asynchronously through BeginInvoke, and its completion callback passes the shared
 * success flag to runComplete.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using AddinService.Enum;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.CommonService
{
    internal class AutoUpdateSevice : IAutoUpdateSevice
    {
        /// <summary>
        /// Returns at once; runComplete, if not null, is invoked later from the completion
        /// callback. It receives false when the updater is missing or an exception was thrown while
        /// launching it.
        /// </summary>
        public void Start(Action<bool> runComplete)
        {
            try
            {
                // Captured by the lambda; it ends up false when the updater is missing or the
                // launch fails.
                bool bSucess = true;
                Action entryPointFunc = () =>
                {
                    string curPath = AppDomain.CurrentDomain.BaseDirectory.Trim('\\');
                    string fileName = curPath.Remove(curPath.LastIndexOf("\\", StringComparison.Ordinal)) + "\\update\\AutoUpdateNew.exe";
                    //判断指定的文件是否存在
                    if (File.Exists(fileName))
                    {
                        ProcessStartInfo startInfo = new ProcessStartInfo();
                        startInfo.WorkingDirectory = Environment.CurrentDirectory;
                        startInfo.FileName = fileName;
                        startInfo.UseShellExecute = true;
                        // Only Chinese and English map to a flag; any other language leaves
                        // Arguments without one before the server options are appended.
                        switch (LanguageService.GetInstance().LanguageType)
                        {
                            case LanguageType.zh_CN:
                                startInfo.Arguments = "-language ch";
                                break;
                            case LanguageType.en_US:
                                startInfo.Arguments = "-language en";
                                break;
                        }
                        //获取域名和外网的配置
                        startInfo.Arguments += GetDlsAndAppConfig();
                        Log.Write(Log.LogType.Info, "调用升级工具参数:" + startInfo.Arguments, "", "");
                        Process p = new Process();
                        p.StartInfo = startInfo;
                        p.Start();
                        // Waits at most three seconds and does not read the exit code, so success
                        // here means only that the process was started.
                        p.WaitForExit(3000);
                        bSucess = true;
                    }
                    else
                    {
                        bSucess = false;
                        Log.Write(Log.LogType.Warn, "升级程序不存在", "", "RunAutoUpdate()");
                    }
                };
                entryPointFunc.BeginInvoke((iasyc) =>
                {
                    try
                    {
                        // EndInvoke rethrows any exception raised inside the delegate, and this
                        // catch turns it into a false result.
                        entryPointFunc.EndInvoke(iasyc);
                    }
                    catch (Exception ex)
                    {
                        bSucess = false;
                        Log.Write(Log.LogType.Warn, ex.Message, "", "RunAutoUpdate()");
                    }
                    if (runComplete != null)
                    {
                        runComplete(bSucess);
                    }
                }, null);
            }
            catch (Exception)
            {
                throw new Exception("升级程序不存在");
            }
        }

        private string GetDlsAndAppConfig()
        {
            StringBuilder sb = new StringBuilder();
            // The leading space separates these options from the language flag. TrimEnd keeps a
            // single slash before ClientApi, so a portal URL ending in / still yields
            // .../ClientApi/.
            sb.AppendFormat(" -dls {0} -appConfig {1}/ClientApi/",ServerUriService.ApacheUrl,ServerUriService.CurrentPortalUrl.TrimEnd('/'));
            return sb.ToString();
        }
    }
}
